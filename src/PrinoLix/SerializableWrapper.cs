using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// Wrappers derived from this class can't be created in code using constructors, only 
    /// using the "ScriptableObject.CreateInstance" function.
    /// </summary>
    /// <typeparam name="T">The data that we need to wrap</typeparam>
    public abstract class SerializableWrapper<T> : ScriptableObject
    {
        /// <summary>
        /// Unity serializes this private field, so T must be a type Unity can serialize.
        /// </summary>
        [SerializeField]
        private T _data;
        /// <summary>
        /// The getter is read-only, so the data is set only through serialization.
        /// </summary>
        public T _pData { get { return _data; } }
    }
}
