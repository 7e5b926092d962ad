/*
 * Gives each PoolType one lazily made pool: the first _pInstance read creates a GameObject named
 * after the type, keeps it across scene loads and adds the component, whose Awake points the pool
 * at the subclass's prefab, sets its strategies, initialises it and reserves 16 objects.
 * InstantiateTyped detaches taken objects from the pool's transform, and Destroy reparents them
 * under it before freeing.
 */
using UnityEngine;

namespace PrinoLix
{
    public abstract class OnDemandPrefabPool<PoolType, PrefabType> : PrefabPool where PoolType : MonoBehaviour where PrefabType : MonoBehaviour
    {
        private const string LOG_TAG = "[OnDemandPrefabPool] ";

        private const int INIT_POOL_SIZE = 16;

        private static PoolType _sInstance;

        protected abstract GameObject _pPrefab
        {
            get;
        }

        public static PoolType _pInstance
        {
            get
            {
                if (_sInstance == null)
                {
                    GameObject gameObject = new GameObject(typeof(PoolType).ToString());
                    Object.DontDestroyOnLoad(gameObject);
                    // AddComponent on an active object runs Awake before returning, so the pool is
                    // set up before _sInstance is assigned.
                    _sInstance = gameObject.AddComponent<PoolType>();
                }
                return _sInstance;
            }
        }

        protected virtual void Awake()
        {
            InitialiseBase();
        }

        public PrefabType InstantiateTyped()
        {
            GameObject gameObject = base.AllocateObject();
            // Null comes back when the pool gives no object.
            PrefabType result = null;
            if (gameObject != null)
            {
                gameObject.transform.SetParent(null);
                result = gameObject.GetComponent<PrefabType>();
            }
            return result;
        }

        public void Destroy(PrefabType instance)
        {
            if (!(instance == null))
            {
                instance.transform.SetParent(base.transform, false);
                FreeObject(instance.gameObject);
            }
        }

        private void InitialiseBase()
        {
            SetUsingGameObject(_pPrefab);
            SetAllocateStrategy(EAllocateStrategy.kNewOnCreated, true);
            SetReclaimStrategy(EReclaimStrategy.kFreeOnFilled);
            Initialise();
            ReserveMemory(INIT_POOL_SIZE);
        }
    }
}
