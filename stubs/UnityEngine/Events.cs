// Stand-in for UnityEngine.Events: UnityEvent and UnityAction, listeners added in code and called on Invoke.
// An event's listeners are serialized: a prefab's (those its Inspector wires) go with its copies.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// AddListener puts calls in this serialized list, whereas Unity keeps listeners added in
        /// code apart from serialized ones, does not serialize them, and clears only those in
        /// RemoveAllListeners.
        /// </summary>
        [SerializeField] private List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveListener(UnityAction call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke() { foreach (UnityAction c in _calls.ToArray()) c(); }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in _calls.ToArray()) c(arg0); }
    }

    [System.Serializable]
    public class UnityEvent<T0, T1>
    {
        [SerializeField] private List<UnityAction<T0, T1>> _calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { _calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in _calls.ToArray()) c(arg0, arg1); }
    }
}
