// Smallest stand-in for UnityEngine.Input that the screens call: the host's device, whose keys,
// mouse buttons and touch count the example or a test sets (the ads developer writes the full one).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274 }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _keys = new Dictionary<KeyCode, int>();
        private static readonly HashSet<int> _mouseButtons = new HashSet<int>();
        private static readonly Dictionary<int, int> _mouseDownFrames = new Dictionary<int, int>();

        /// <summary>In screen pixels from the bottom left; the host moves it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get; set; }

        /// <summary>Presses or releases a key on the host's device; a press counts as down from the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (!isDown) _keys.Remove(key);
            else if (!_keys.ContainsKey(key)) _keys[key] = Time.frameCount + 1;
        }

        public static void SetMouseButton(int button, bool isDown)
        {
            if (isDown && _mouseButtons.Add(button)) _mouseDownFrames[button] = Time.frameCount + 1;
            else if (!isDown) _mouseButtons.Remove(button);
        }

        public static bool GetKey(KeyCode key) { return _keys.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { return _keys.TryGetValue(key, out int frame) && frame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return _mouseButtons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _mouseButtons.Contains(button) && _mouseDownFrames[button] == Time.frameCount; }

        internal static void Reset()
        {
            _keys.Clear();
            _mouseButtons.Clear();
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }
}
