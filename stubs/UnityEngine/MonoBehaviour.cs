// Stand-in for UnityEngine.MonoBehaviour: messages found by name (see EngineHost), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null here, where Unity throws a NullReferenceException.
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineHost.Send(this, methodName, value == null ? new object[0] : new[] { value }) as IEnumerator;
            if (routine == null || !gameObject.activeInHierarchy) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }

        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Coroutines.AddInvoke(this, methodName, time); }

        public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
