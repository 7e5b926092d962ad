// Stand-in for Unity's coroutine scheduler and its yield instructions; EngineHost resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only 0 until Complete runs and 1 after it, while Unity reports values in
        /// between as the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// allowSceneActivation and priority are stored but never read in this stub; in Unity,
        /// turning off scene activation holds a scene load short of done.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _waitFor;
        internal float _resumeAt;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
            _stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        private static List<Coroutine> _running = new List<Coroutine>();
        private static List<InvokeEntry> _invokes = new List<InvokeEntry>();

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        internal static void Reset()
        {
            _running = new List<Coroutine>();
            _invokes = new List<InvokeEntry>();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            _running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine c in _running)
            {
                if (c._owner == owner && (c == routine || c._routine == routine || (routine is string s && c._methodName == s))) c._done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running) if (ReferenceEquals(c._owner, owner)) c._done = true;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0) { c._done = true; return; }
                IEnumerator top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c._done = true;
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) continue;
                    c._waitFor = cy;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._waitFor = current;
                if (current is WaitForSeconds w) c._resumeAt = Time.time + w._seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c._waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c._resumeAt;
            if (w is Coroutine other) return other._done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            // Any other yield, null or WaitForFixedUpdate included, is ready at the next Resume
            // call that is not for the end of frame, while in Unity WaitForFixedUpdate waits for a
            // physics step.
            return true;
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (!c._done && (!Object.IsAlive(c._owner) || !c._owner.gameObject.activeInHierarchy)) c._done = true;
                if (c._done || !Ready(c, endOfFrame)) continue;
                c._waitFor = null;
                Advance(c);
            }
            _running.RemoveAll(c => c._done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToArray())
            {
                if (!Object.IsAlive(i.Owner)) { _invokes.Remove(i); continue; }
                if (Time.time < i.At || !_invokes.Contains(i)) continue;
                _invokes.Remove(i);
                EngineHost.Send(i.Owner, i.Method, new object[0]);
            }
        }
    }
}
