/*
 * Gives an instance manager a static _pInstance: Awake stores the component there before running
 * the base initialisation, and OnDestroy sets it back to null.
 */
using UnityEngine;

namespace PrinoLix
{
    public abstract class InstanceManager<SingletonT, InstanceT> : InstanceManager<InstanceT> where SingletonT : InstanceManager<SingletonT, InstanceT> where InstanceT : MonoBehaviour, InstanceManager<InstanceT>.IInstance
    {
        private const string LOG_TAG = "[InstanceManager] ";

        public static SingletonT _pInstance
        {
            get;
            private set;
        }

        protected override void Awake()
        {
            if (_pInstance != null)
            {
                // A second manager only logs this error; the assignment below still replaces the
                // stored one.
                Debug.LogErrorFormat("[InstanceManager] '{0}': another instance already exists for it.", typeof(SingletonT));
            }
            _pInstance = (this as SingletonT);
            base.Awake();
        }

        protected virtual void OnDestroy()
        {
            _pInstance = null;
        }
    }
}
