using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// Container that serves as a dictionary replacement
    /// Has fake 'ContainsKey' and 'Remove' implementations
    /// Key should be integer
    /// Capacity is changeable
    /// </summary>
    public class ArrayDictionary<T>
    {
        /// <summary>
        /// The key is the array index. Valid keys run from 0 to the array length minus 1, and
        /// anything outside throws.
        /// </summary>
        private struct DicItem
        {
            public T _data;
            public bool _valid;
        }

        public int _count; // count of elements
        public int _size;  // max size (capacity)

        private readonly DicItem[] _dictionary;

        public ArrayDictionary(int size)
        {
            _dictionary = new DicItem[size];
            _size = size;
        }

        /// <summary>
        /// Consider to always return true to disable checks
        /// </summary>
        public bool ContainsKey(int key)
        {
            // There is no bounds check. Keys outside the array throw instead of returning false.
            return _dictionary[key]._valid;
        }

        /// <summary>
        /// Can return default value if not found. Use ContainsKey to check existence
        /// </summary>
        public T this[int key]
        {
            get
            {
                T val = default(T);
                
                // A missing key yields default(T), so ContainsKey is needed to tell it apart from
                // a stored default.
                if (_dictionary[key]._valid)
                {
                    val = _dictionary[key]._data;
                }

                return val;
            }

            // A new key is counted, as Add counts it.
            set
            {
                if (_dictionary[key]._valid == false)
                {
                    ++_count;
                }

                _dictionary[key]._data = value;
                _dictionary[key]._valid = true;
            }
        }

        /// <summary>
        /// Clear all values
        /// Rebuild array
        /// </summary>
        public void Clear()
        {
            _count = 0;

            // This loops to _size, while ToArray and GetFirstValue scan the full array length.
            for (int i = 0; i < _size; ++i)
            {
                _dictionary[i]._data = default(T);
                _dictionary[i]._valid = false;
            }
        }

        public void Add(int key, T data)
        {
            if (_dictionary[key]._valid == false)
            {
                ++_count;
            }

            _dictionary[key]._data = data;
            _dictionary[key]._valid = true;
        }

        public void Remove(int key)
        {
            if (_dictionary[key]._valid)
            {
                --_count;
            }

            _dictionary[key]._data = default(T);
            _dictionary[key]._valid = false;
        }

        public T[] ToArray()
        {
            // The result length comes from _count. Values are filled in ascending key order.
            T[] arr = new T[_count];
            int index = 0;

            int len = _dictionary.Length;
            for (int i = 0; i < len; i++)
            {
                DicItem it = _dictionary[i];

                if (it._valid)
                {
                    arr[index] = it._data;
                    ++index;
                }
            }

            return arr;
        }

        public bool TryGetValue(int key, out T value)
        {
            // For a key that was removed or cleared, value is default(T).
            value = _dictionary[key]._data;
            return _dictionary[key]._valid;
        }

        /// <summary>
        /// Returns the value with the lowest valid key, or default(T) when nothing is valid.
        /// </summary>
        public T GetFirstValue()
        {
            int len = _dictionary.Length;
            for (int i = 0; i < len; i++)
            {
                DicItem it = _dictionary[i];

                if (it._valid)
                {
                    return it._data;
                }
            }

            return default(T);
        }
    }
}
