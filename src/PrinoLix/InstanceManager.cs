/*
 * Tracks pooled MonoBehaviour instances: CreateInstance takes a GameObject from a PrefabPool,
 * fetches its InstanceT component and links that instance's own node into the active list, while
 * DestroyInstance runs the hooks, unlinks the node and hands the object back to the pool.
 * _Initialize builds the list and configures the pool, either in Awake or, for INIT_FACADE, once
 * the InitialisationManager that Start registers with starts the target. Each instance gets the
 * manager as its destroyer, so its own request to be freed takes the same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix
{
    public abstract class InstanceManager<InstanceT> : MonoBehaviour, IObjectDestroyer<InstanceT>, InitialisationProxy.ITarget where InstanceT : MonoBehaviour, InstanceManager<InstanceT>.IInstance
    {
        public interface IInstance
        {
            /// <summary>
            /// Each instance owns the node it is linked by, so adding and removing need no search
            /// or allocation; a node can sit in only one LinkedList at a time.
            /// </summary>
            LinkedListNode<InstanceT> _pInstanceListNode {  get; }

            IObjectDestroyer<InstanceT> _pInstanceDestroyer { set; }
            void OnInstanceCreated();
            void OnDestroyInstance();
        }

        private const string LOG_TAG = "[InstanceManager] ";

        [SerializeField]
        private EInitializeType _initType;

        [SerializeField]
        private PrefabPool _prefabPool;

        private bool _isInitialized;

        private LinkedList<InstanceT> _activeList;

        private InitialisationState _initState;

        public IEnumerable<InstanceT> _pInstances => _activeList;

        protected LinkedList<InstanceT> _pInstanceList => _activeList;

        InitialisationState InitialisationProxy.ITarget._pInitialisationState
        {
            get
            {
                // Reads _isInitialized, which only the setter below changes; _Initialize and
                // OnUpdateInitialising work with _initState instead.
                return (!_isInitialized) ? InitialisationState.WAITING_TO_START : InitialisationState.FINISHED;
            }
            set
            {
                _isInitialized = (value == InitialisationState.FINISHED);
            }
        }

        protected virtual void Awake()
        {
            // INIT_FACADE managers stay uninitialised here until the initialisation proxy calls
            // Initialise.
            if (_initType != EInitializeType.INIT_FACADE)
            {
                _Initialize();
            }
        }

        protected virtual void Start()
        {
            // With no InitialisationManager present, an INIT_FACADE manager stays uninitialised
            // until Initialize is called, and its active list stays null until then.
            if (InitialisationManager._pInstance != null && _initState == InitialisationState.WAITING_TO_START)
            {
                InitialisationManager._pInstance.RegisterTarget(this);
            }
        }

        public void SetPrefabPool(PrefabPool newPrefabPool)
        {
            // The new pool is checked and configured at once, even before _Initialize, which
            // configures it again; a null or mismatching pool is replaced by one made in code.
            _prefabPool = newPrefabPool;
            InitPrefabPool();
        }

        public void Initialize()
        {
            // Only a manager not yet initialised, so live instances are kept.
            if (_initState == InitialisationState.WAITING_TO_START)
            {
                _Initialize();
            }
        }

        protected virtual void OnInitializeManager()
        {
        }

        protected virtual void OnManagerInitialized()
        {
        }

        protected InstanceT CreateInstance()
        {
            InstanceT val = AllocateInstance();
            // Contains walks the whole list, costing time linear in the live count, and keeps an
            // instance from being linked twice.
            if (val != null && !_activeList.Contains(val))
            {
                _activeList.AddLast(val._pInstanceListNode);
            }
            return val;
        }

        protected void DestroyInstance(InstanceT inst)
        {
            if (inst != null)
            {
                // The instance's hook runs first, then the manager's, and both still find the
                // instance in the active list, since it is unlinked only in FreeInstance.
                inst.OnDestroyInstance();
                OnDestroyInstance(inst);
                FreeInstance(inst);
            }
        }

        protected void DestroyAllInstances()
        {
            // The instances are copied first because each DestroyInstance removes a node from
            // _activeList, and changing a LinkedList while enumerating it throws
            // InvalidOperationException.
            List<InstanceT> list = new List<InstanceT>();
            foreach (InstanceT item in _pInstances)
            {
                if (item != null)
                {
                    list.Add(item);
                }
            }
            foreach (InstanceT instanceToDestroy in list)
            {
                DestroyInstance(instanceToDestroy);
            }
        }

        protected virtual void OnInstanceCreated(InstanceT inst)
        {
        }

        protected virtual void OnDestroyInstance(InstanceT inst)
        {
        }

        protected virtual void OnSetInstanceStateAllocated(InstanceT inst)
        {
        }

        protected virtual void OnSetInstanceStateFree(InstanceT inst)
        {
        }

        private void _Initialize()
        {
            // A fresh list forgets any instances tracked so far, which is why the public entry
            // points call this only while waiting to start.
            _activeList = new LinkedList<InstanceT>();
            InitPrefabPool();
            OnInitializeManager();
            // FINISHED is set between the two hooks, so code in OnManagerInitialized already sees
            // the state as FINISHED.
            _initState = InitialisationState.FINISHED;
            OnManagerInitialized();
        }

        private void InitPrefabPool()
        {
            if (_prefabPool != null)
            {
                // The pool is kept only if its prefab is named exactly as InstanceT's full type
                // name, namespace included. For example, "PrinoLix.Enemy" for a type Enemy.
                if (_prefabPool._pUsingPrefab.name != typeof(InstanceT).ToString())
                {
                    Debug.LogErrorFormat("[InstanceManager] The assigned prefab pool: '{0}' is using a mismatching prefab: '{1}' with type: '{2}'. Disabling the usage of prefab pool.", _prefabPool.name, _prefabPool._pUsingPrefab.name, typeof(InstanceT).ToString());
                    _prefabPool = null;
                }
            }
            if (_prefabPool == null)
            {
                _prefabPool = new PrefabPool().Initialise();
            }
            // These strategies and the reservation are applied to whichever pool is kept, assigned
            // or made here.
            _prefabPool.SetAllocateStrategy(PrefabPool.EAllocateStrategy.kNewOnCreated);
            _prefabPool.SetReclaimStrategy(PrefabPool.EReclaimStrategy.kFreeOnFilled);
            _prefabPool.ReserveMemoryMaximum();
            // The private GameObject overloads are the ones taken here; they forward to the
            // InstanceT hooks.
            _prefabPool.SetOnSetObjStateAllocated(OnSetInstanceStateAllocated);
            _prefabPool.SetOnSetObjStateFree(OnSetInstanceStateFree);
        }

        private InstanceT AllocateInstance()
        {
            // A null object from the pool makes CreateInstance return null without linking
            // anything.
            GameObject gameObject = _prefabPool.AllocateObject();
            if (gameObject == null)
            {
                return null;
            }
            // The pooled prefab must carry an InstanceT component; without one the next line
            // throws NullReferenceException.
            InstanceT component = gameObject.GetComponent<InstanceT>();
            // The destroyer is set before both created hooks run, so an instance can already free
            // itself from inside them.
            component._pInstanceDestroyer = this;
            component.OnInstanceCreated();
            OnInstanceCreated(component);
            return component;
        }

        private void FreeInstance(InstanceT inst)
        {
            if (_activeList != null)
            {
                _activeList.Remove(inst._pInstanceListNode);
            }
            _prefabPool.FreeObject(inst.gameObject);
        }

        private void OnSetInstanceStateAllocated(GameObject obj)
        {
            InstanceT component = obj.GetComponent<InstanceT>();
            OnSetInstanceStateAllocated(component);
        }

        private void OnSetInstanceStateFree(GameObject obj)
        {
            InstanceT component = obj.GetComponent<InstanceT>();
            OnSetInstanceStateFree(component);
        }

        /// <summary>
        /// An instance's own request to be destroyed goes through the same hook, unlink and free
        /// order as DestroyInstance.
        /// </summary>
        void IObjectDestroyer<InstanceT>.DestroyObject(InstanceT inst)
        {
            DestroyInstance(inst);
        }

        void InitialisationProxy.ITarget.OnStartInitialising()
        {
            // Initialisation completes synchronously here, so the first OnUpdateInitialising poll
            // already returns FINISHED.
            if (_initState == InitialisationState.WAITING_TO_START)
            {
                _Initialize();
            }
        }

        InitialisationState InitialisationProxy.ITarget.OnUpdateInitialising()
        {
            return _initState;
        }
    }
}
