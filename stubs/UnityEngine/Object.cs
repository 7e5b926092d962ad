// Stand-in for UnityEngine.Object: a destroyed object compares equal to null and tests false;
// Destroy takes effect at the end of the frame; Instantiate clones a GameObject hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId = 1;
        private readonly int _id = _nextId++;
        internal bool _destroyed;
        internal bool _destroyQueued;
        private string _name;

        public virtual string name
        {
            get { return _name ?? ""; }
            set { _name = value; }
        }

        public int GetInstanceID() { return _id; }

        public override int GetHashCode() { return _id; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        /// <summary>
        /// This gives the short type name, such as "Cube (GameObject)", where Unity gives the full
        /// name, such as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) EngineHost.DelayDestroy(obj, t);
            else EngineHost.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object here marks its root to survive loading, while Unity logs a warning
            // that DontDestroyOnLoad only works for root GameObjects.
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        internal virtual void OnDestroyInternal() { _destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, true, null, null); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return FindObjectsOfType<T>(includeInactive).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go._components)
                {
                    if (type.IsInstanceOfType(c) && IsAlive(c)) found.Add(c);
                }
            }
            // Assets are added to the result here, while Unity's FindObjectsOfType returns no
            // assets, only objects in loaded scenes.
            foreach (Object o in EngineHost.AllAssets())
            {
                if (type.IsInstanceOfType(o)) found.Add(o);
            }
            return found.ToArray();
        }
    }
}
