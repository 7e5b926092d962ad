// Stand-in for the engine's Instantiate: copies a GameObject with its children and components,
// copying their serialized fields and pointing references inside the copy at the copied objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly _engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), original.GetType().Assembly == _engine);
                copy.name = original.name + "(Clone)";
                EngineHost.RegisterAsset(copy);
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root;
            EngineHost.BeginLoading();
            try
            {
                root = CopyHierarchy(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == _engine);
                }
                root.transform.SetParent(parent, worldPositionStays && position == null);
                if (position != null)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                EngineHost.EndLoading();
            }
            EngineHost.Wake(root);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var transform = (Transform)Activator.CreateInstance(st.GetType(), true);
            var go = new GameObject(source.name, transform);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[st] = transform;
            transform.localPosition = st.localPosition;
            transform.localRotation = st.localRotation;
            transform.localScale = st.localScale;
            foreach (Component c in source._components)
            {
                if (c == st || !Object.IsAlive(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                map[c] = copy;
                EngineHost.OnComponentAdded(copy);
            }
            foreach (Transform child in st._children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform._parent = transform;
                transform._children.Add(childCopy.transform);
            }
            return go;
        }

        // The engine's own components keep all their state; the game's keep their serialized fields.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, bool all)
        {
            if (source is Behaviour sb) ((Behaviour)target)._enabled = sb._enabled;
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!all && !IsSerialized(f)) continue;
                    if (f.IsInitOnly && !all) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, all, 0));
                }
            }
        }

        private static object New(Type t)
        {
            bool hasDefault = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return hasDefault ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // A class the engine serializes by value (events included) gets its own copy in the clone.
        private static bool IsSerializableClass(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsDefined(typeof(SerializableAttribute), false)) return true;
            }
            return false;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsStatic) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool all, int depth)
        {
            // A null plain [Serializable] class field stays null in the copy, whereas Unity's
            // serializer gives such a field a new instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            // Delegate fields of the game's scripts are copied and rebound to the copied target;
            // Unity does not serialize plain delegates, so its clone would not carry them.
            if (value is Delegate d && d.Target is Object from && map.TryGetValue(from, out Object to)) return Delegate.CreateDelegate(t, to, d.Method);
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType || value is Delegate || depth > 10) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, all, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, all, depth + 1));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                // The copy keeps the value's runtime type; without SerializeReference, Unity
                // stores it as the field's declared type.
                object copy = New(t);
                CopyFields(value, copy, map, false);
                return copy;
            }
            // Other reference values, such as dictionaries, are shared with the original; Unity
            // does not serialize them, so its clone keeps what its own initializers give.
            return value;
        }
    }
}
