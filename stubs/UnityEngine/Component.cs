// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject; a Behaviour can be enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject?.transform; } }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }

        public bool TryGetComponent<T>(out T component) { return _gameObject.TryGetComponent(out component); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { _gameObject.GetComponents(results); }

        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void GetComponentsInChildren<T>(List<T> results) { _gameObject.GetComponentsInChildren(results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { _gameObject.GetComponentsInChildren(includeInactive, results); }

        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public T GetComponentInParent<T>(bool includeInactive) { return _gameObject.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                bool was = isActiveAndEnabled;
                _enabled = value;
                EngineHost.OnEnabledChanged(this, was);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && IsAlive(this) && _gameObject != null && _gameObject.activeInHierarchy; } }
    }
}
