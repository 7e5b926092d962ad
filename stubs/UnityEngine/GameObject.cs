// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _isPrefab;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        // Used by Instantiate to build a copy before its components are cloned.
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            _transform = transform;
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return _transform; } }

        internal bool IsPrefab { get { return _transform.root.gameObject._isPrefab; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag its tag list does not
        /// define.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Always the active scene here, whereas in Unity an object kept with DontDestroyOnLoad or
        /// loaded additively reports its own scene.
        /// </summary>
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(EngineHost.ActiveSceneName); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            EngineHost.OnActiveChanged(this, wasActive);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // Components the type requires are added first, as the engine does.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null && !required.IsAbstract) AddComponent(required);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(_transform) ? _transform : ReplaceTransform(type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineHost.OnComponentAdded(c);
            return c;
        }

        // A RectTransform takes the place of the object's Transform, keeping its place and children.
        private Transform ReplaceTransform(Type type)
        {
            Transform old = _transform;
            _transform = (Transform)Activator.CreateInstance(type, true);
            _transform._gameObject = this;
            _components[_components.IndexOf(old)] = _transform;
            _transform._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = _transform;
            foreach (Transform child in old._children)
            {
                child._parent = _transform;
                _transform._children.Add(child);
            }
            _transform.localPosition = old.localPosition;
            _transform.localRotation = old.localRotation;
            _transform.localScale = old.localScale;
            return _transform;
        }

        internal IEnumerable<Component> Live { get { return _components.Where(IsAlive); } }

        public T GetComponent<T>() { return Live.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }

        public Component GetComponent(string type) { return Live.FirstOrDefault(c => c.GetType().Name == type); }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Live.OfType<T>()); }

        public Component[] GetComponents(Type type) { return Live.Where(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Walk(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray(); }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Walk(includeInactive).SelectMany(g => g.Live.Where(type.IsInstanceOfType)).ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }

        public T GetComponentInParent<T>(bool includeInactive) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.Live.OfType<T>());
            }
            return result.ToArray();
        }

        // This object and its descendants, depth first; inactive ones only when asked.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
            {
                foreach (GameObject g in child.gameObject.Walk(includeInactive)) yield return g;
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EngineHost.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// An undefined tag gives an empty array here rather than Unity's exception.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        /// <summary>
        /// options is never read here, while Unity uses it to decide whether a missing receiver is
        /// an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in Live.ToArray())
            {
                if (c is MonoBehaviour mb) EngineHost.Send(mb, methodName, value == null ? new object[0] : new[] { value });
            }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
