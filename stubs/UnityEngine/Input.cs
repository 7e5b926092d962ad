// Stand-in for UnityEngine.Input: the host's device. The example or a test sets the mouse, keys and
// touches; a button or key set down reads as "down" in the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, O = 111, P = 112, U = 117, UpArrow = 273, DownArrow = 274 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly Dictionary<int, int> _mouseDownFrames = new Dictionary<int, int>();
        private static readonly Dictionary<KeyCode, int> _keyDownFrames = new Dictionary<KeyCode, int>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>In screen pixels from the bottom left; the host moves it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get { return _touches.Length; } }

        public static Touch GetTouch(int index) { return _touches[index]; }

        public static bool GetMouseButton(int button) { return _mouseDownFrames.ContainsKey(button); }
        public static bool GetMouseButtonDown(int button) { return _mouseDownFrames.TryGetValue(button, out int frame) && frame == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return _keyDownFrames.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { return _keyDownFrames.TryGetValue(key, out int frame) && frame == Time.frameCount; }

        /// <summary>Lets go of every button, key and touch.</summary>
        public static void ResetInputAxes()
        {
            _mouseDownFrames.Clear();
            _keyDownFrames.Clear();
            _touches = new Touch[0];
        }

        /// <summary>The host's side: a mouse button goes down or up.</summary>
        public static void SetMouseButton(int button, bool down) { Set(_mouseDownFrames, button, down); }

        /// <summary>The host's side: a key goes down or up.</summary>
        public static void SetKey(KeyCode key, bool down) { Set(_keyDownFrames, key, down); }

        /// <summary>The host's side: the fingers now on the screen.</summary>
        public static void SetTouches(params Touch[] touches) { _touches = touches; }

        internal static void Reset() { ResetInputAxes(); mousePosition = Vector3.zero; }

        private static void Set<T>(Dictionary<T, int> downFrames, T what, bool down)
        {
            if (!down) downFrames.Remove(what);
            else if (!downFrames.ContainsKey(what)) downFrames[what] = Time.frameCount + 1;
        }
    }
}
