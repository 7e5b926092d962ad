// Smallest stand-in for UnityEngine.Input that the screens call: the host's device, whose keys,
// mouse buttons and touch count the example or a test sets (the ads developer writes the full one).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274 }

    /// <summary>A touch on the host's device; the game only hands touches on.</summary>
    public struct Touch { }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _keys = new Dictionary<KeyCode, int>();
        private static readonly HashSet<int> _mouseButtons = new HashSet<int>();

        public static int touchCount { get; set; }

        /// <summary>Presses or releases a key on the host's device; a press counts as down from the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (!isDown) _keys.Remove(key);
            else if (!_keys.ContainsKey(key)) _keys[key] = Time.frameCount + 1;
        }

        public static void SetMouseButton(int button, bool isDown)
        {
            if (isDown) _mouseButtons.Add(button);
            else _mouseButtons.Remove(button);
        }

        public static bool GetKey(KeyCode key) { return _keys.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { return _keys.TryGetValue(key, out int frame) && frame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return _mouseButtons.Contains(button); }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch();
        }

        internal static void Reset()
        {
            _keys.Clear();
            _mouseButtons.Clear();
            touchCount = 0;
        }
    }
}
