using System;
using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// Simple array wrapper
    /// Capacity can be changed manually
    /// Used to avoid garbage allocation problems in Unity
    /// </summary>
    public class Array<T>
    {
        private T[] _array;
        private int _size;  // max size of the array
        private int _index; // index of next available entry

        /// <summary>
        /// Element count
        /// </summary>
        public int Count
        {
            // This is the number added since the last Clear, not the capacity.
            get { return _index; }
        }

        /// <summary>
        /// indexer
        /// </summary>
        public T this[int key]
        {
            // There is no check against Count, so indexes at or past Count return stale or default
            // entries.
            get { return _array[key]; }
        }

        public void Initialize(int newSize)
        {
            _array = Tools.Array.CreateObject<T>(newSize);
            _size = newSize;
            Clear();
        }

        /// <summary>
        /// Clear all values
        /// </summary>
        public void Clear()
        {
            // Only the first Count entries are passed, so Clear costs grow with use, not with
            // capacity.
            _array.Clear(_index);
            _index = 0;
        }

        /// <summary>
        /// Add element
        /// </summary>
        public void Add(T data)
        {
            // No capacity check. Adding past the array length throws IndexOutOfRangeException.
            _array[_index++] = data;
        }

        /// <summary>
        /// Reverse elements order
        /// </summary>
        public void Reverse()
        {
            // Count is passed as the length, so only added entries are involved.
            _array.Reverse(_index);
        }
    }
}
