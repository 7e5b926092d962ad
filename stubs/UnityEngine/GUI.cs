// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): controls are
// laid out one after another (vertical groups stack down, horizontal ones run right; flexible space
// takes none), a button answers true when the host's click (Input, mouse button 0 going down) falls
// in its rect, and each frame's controls are listed in Drawn for the host to find.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        public int fontSize;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; }
    }

    public class GUISkin
    {
        /// <summary>
        /// Any name gives a new style with font size 0, not one of the skin's own styles as in
        /// Unity.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
    }

    public sealed class GUILayoutOption
    {
        internal float width = -1f, height = -1f, minHeight = -1f;
    }

    public static class GUI
    {
        private static int _drawnFrame = -1;
        private static readonly List<(string text, Rect rect)> _drawn = new List<(string text, Rect rect)>();

        public static GUISkin skin { get; } = new GUISkin();

        /// <summary>The host's side: the controls drawn in the latest frame, with their text (a texture's name) and rect.</summary>
        public static IReadOnlyList<(string text, Rect rect)> Drawn { get { return _drawnFrame == Time.frameCount ? _drawn : new List<(string text, Rect rect)>(); } }

        public static void DrawTexture(Rect position, Texture image) { Record(image != null ? image.name : "", position); }

        internal static void Record(string text, Rect rect)
        {
            if (_drawnFrame != Time.frameCount) _drawn.Clear();
            _drawnFrame = Time.frameCount;
            _drawn.Add((text, rect));
        }

        internal static bool Clicked(Rect rect)
        {
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && rect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }

    public static class GUILayout
    {
        private class Group
        {
            public Rect rect;
            public bool horizontal;
            public float used, cross;
        }

        private static readonly Stack<Group> _groups = new Stack<Group>();

        public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption { minHeight = minHeight }; }
        /// <summary>
        /// The expand flag is ignored, so the option has no effect on layout.
        /// </summary>
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

        public static void BeginArea(Rect screenRect) { _groups.Push(new Group { rect = screenRect }); }
        public static void EndArea() { _groups.Pop(); }

        public static void BeginVertical(params GUILayoutOption[] options) { Begin(false); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false); }
        public static void EndVertical() { End(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true); }
        public static void EndHorizontal() { End(); }
        /// <summary>
        /// Takes no room here, while Unity gives it the group's spare space.
        /// </summary>
        public static void FlexibleSpace() { }

        public static void Label(string text, GUIStyle style) { GUI.Record(text, Place(text, style, null)); }
        public static void Box(string text) { GUI.Record(text, Place(text, null, null)); }
        public static void Box(Texture image, params GUILayoutOption[] options) { GUI.Record(image != null ? image.name : "", Place("", null, options)); }

        /// <summary>
        /// Answers true on the press itself, while a Unity button answers on the release over it.
        /// </summary>
        public static bool Button(string text, GUIStyle style)
        {
            Rect rect = Place(text, style, null);
            GUI.Record(text, rect);
            return GUI.Clicked(rect);
        }

        /// <summary>
        /// The text is returned unchanged, since typing never edits it here.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            GUI.Record(text, Place(text, null, options));
            return text;
        }

        private static Group Current
        {
            get
            {
                if (_groups.Count == 0) _groups.Push(new Group { rect = new Rect(0f, 0f, Screen.width, Screen.height) });
                return _groups.Peek();
            }
        }

        private static void Begin(bool horizontal)
        {
            Group parent = Current;
            Rect rect = parent.horizontal
                ? new Rect(parent.rect.x + parent.used, parent.rect.y, parent.rect.width - parent.used, parent.rect.height)
                : new Rect(parent.rect.x, parent.rect.y + parent.used, parent.rect.width, parent.rect.height - parent.used);
            _groups.Push(new Group { rect = rect, horizontal = horizontal });
        }

        private static void End()
        {
            Group group = _groups.Pop();
            Allocate(group.horizontal ? group.used : group.cross, group.horizontal ? group.cross : group.used);
        }

        /// <summary>A control's rect: as high as a line of its font, as wide as its text in a row or as the group in a column.</summary>
        private static Rect Place(string text, GUIStyle style, GUILayoutOption[] options)
        {
            float fontSize = style != null && style.fontSize > 0 ? style.fontSize : 12f;
            // Width is estimated, not measured as in Unity: "OK" at size 12 in a row gives 2 × 12
            // × 0.6 + 10 = 24.4.
            float width = Current.horizontal ? text.Length * fontSize * 0.6f + 10f : Current.rect.width;
            float height = fontSize + 10f;
            foreach (GUILayoutOption option in options ?? new GUILayoutOption[0])
            {
                if (option.width >= 0f) width = option.width;
                if (option.height >= 0f) height = option.height;
                if (option.minHeight > height) height = option.minHeight;
            }
            return Allocate(width, height);
        }

        private static Rect Allocate(float width, float height)
        {
            Group group = Current;
            Rect rect = group.horizontal
                ? new Rect(group.rect.x + group.used, group.rect.y, width, height)
                : new Rect(group.rect.x, group.rect.y + group.used, width, height);
            group.used += group.horizontal ? width : height;
            group.cross = Mathf.Max(group.cross, group.horizontal ? height : width);
            return rect;
        }
    }
}
