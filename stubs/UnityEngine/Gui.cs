// Stand-in for the game engine (UnityEngine): the immediate-mode GUI. Nothing is drawn: the texts
// the controls would show are recorded for the host, controls answer the frame's mouse and keys,
// and styles measure text with plain fixed metrics (a glyph is 0.6 of the font size wide).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public sealed class Event
    {
        public static Event current { get; internal set; } = new Event();

        public Event() { type = EventType.Repaint; }
        public Event(Event other)
        {
            type = other.type; keyCode = other.keyCode; character = other.character; button = other.button; mousePosition = other.mousePosition;
        }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public int button { get; set; }
        /// <summary>In GUI pixels, from the top left.</summary>
        public Vector2 mousePosition { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
    }

    public enum TextClipping { Overflow, Clip }

    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public sealed class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text ?? string.Empty; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            clipping = other.clipping; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; name = other.name;
            // Only the text colours of the three states are copied, not their backgrounds, while
            // Unity's copy constructor copies the whole style.
            normal.textColor = other.normal.textColor; hover.textColor = other.hover.textColor; active.textColor = other.active.textColor;
        }
        public static GUIStyle none { get { return new GUIStyle(); } }

        public string name = string.Empty;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public TextClipping clipping;
        public float fixedWidth, fixedHeight;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();

        int Size { get { return fontSize > 0 ? fontSize : 13; } }
        float CharWidth { get { return Size * 0.6f; } }
        public float lineHeight { get { return (float)Math.Round(Size * 1.2f); } }

        /// <summary>The index where each shown line starts: at line breaks, and at word ends past the width when wrapping.</summary>
        List<int> LineStarts(string text, float width)
        {
            List<int> starts = new List<int> { 0 };
            int perLine = wordWrap && width > 0 ? Math.Max(1, (int)(width / CharWidth)) : int.MaxValue;
            int lineStart = 0, lastSpace = -1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n') { lineStart = i + 1; lastSpace = -1; starts.Add(lineStart); continue; }
                if (text[i] == ' ') lastSpace = i;
                if (i - lineStart >= perLine)
                {
                    lineStart = lastSpace > lineStart ? lastSpace + 1 : i;
                    lastSpace = -1;
                    starts.Add(lineStart);
                }
            }
            return starts;
        }

        public float CalcHeight(GUIContent content, float width) { return LineStarts(content.text, width).Count * lineHeight; }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            float longestLine = 0, longestWord = 0;
            foreach (string line in content.text.Split('\n')) longestLine = Math.Max(longestLine, line.Length * CharWidth);
            foreach (string word in content.text.Split(' ', '\n')) longestWord = Math.Max(longestWord, word.Length * CharWidth);
            minWidth = wordWrap ? longestWord : longestLine;
            maxWidth = longestLine;
        }

        public Vector2 GetCursorPixelPosition(Rect position, GUIContent content, int cursorStringIndex)
        {
            List<int> starts = LineStarts(content.text, position.width);
            int line = starts.FindLastIndex(s => s <= cursorStringIndex);
            return new Vector2(position.x + (cursorStringIndex - starts[line]) * CharWidth, position.y + line * lineHeight);
        }

        public int GetCursorStringIndex(Rect position, GUIContent content, Vector2 cursorPixelPosition)
        {
            string text = content.text;
            List<int> starts = LineStarts(text, position.width);
            int line = Mathf.Clamp((int)((cursorPixelPosition.y - position.y) / lineHeight), 0, starts.Count - 1);
            int end = line + 1 < starts.Count ? starts[line + 1] : text.Length;
            if (end > starts[line] && end <= text.Length && line + 1 < starts.Count && (text[end - 1] == '\n' || text[end - 1] == ' ')) end--;
            int column = (int)Math.Round((cursorPixelPosition.x - position.x) / CharWidth);
            return Mathf.Clamp(starts[line] + column, starts[line], end);
        }
    }

    public sealed class GUISettings
    {
        public Color cursorColor = Color.black;
    }

    public sealed class GUISkin
    {
        public GUIStyle label = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle(), horizontalScrollbar = new GUIStyle();
        public GUISettings settings = new GUISettings();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        /// <summary>Scales GUI coordinates to the screen; recorded texts are shown in screen pixels.</summary>
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 Offset { get { return groups.Count == 0 ? Vector2.zero : groups.Peek(); } }

        static void Record(Rect position, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Vector2 o = Offset;
            Vector3 p = matrix.MultiplyPoint3x4(new Vector3(position.x + o.x, position.y + o.y, 0));
            Engine.RecordText(new Rect(p.x, p.y, position.width, position.height), text);
        }

        public static void Label(Rect position, string text) { Record(position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Record(position, text); }
        public static void Box(Rect position, string text) { Record(position, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Record(position, text); }
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// The name is dropped, while Unity keeps it so that GUI.FocusControl and
        /// GUI.GetNameOfFocusedControl can refer to the next control.
        /// </summary>
        public static void SetNextControlName(string name) { }

        public static void BeginGroup(Rect position) { Vector2 o = Offset; groups.Push(new Vector2(o.x + position.x, o.y + position.y)); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            Vector2 o = Offset;
            groups.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
            // The scroll position is returned unchanged and nothing is clipped to the view, while
            // Unity's scroll view returns the position the user has scrolled to.
            return scrollPosition;
        }
        public static void EndScrollView() { EndGroup(); }
    }

    public static class GUILayout
    {
        internal static float nextY;

        /// <summary>A toggle stacked below the previous one; a click inside it flips the value.</summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            // Every toggle takes a fixed 200 by 20 rectangle at the left edge and the options are
            // ignored, while Unity's layout sizes it from its text, style and options.
            Rect r = new Rect(0, nextY, 200, 20);
            nextY += 20;
            GUI.Label(r, (value ? "[x] " : "[ ] ") + text);
            Event e = Event.current;
            // The click is used up by turning the event into Layout, while Unity's Event.Use sets
            // its type to Used, which this enum lacks.
            if (e.type == EventType.MouseDown && e.button == 0 && r.Contains(e.mousePosition)) { e.type = EventType.Layout; return !value; }
            return value;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUIUtility
    {
        public static int keyboardControl { get; set; }
        static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();
        public static object GetStateObject(Type t, int controlID)
        {
            object o;
            if (!states.TryGetValue((t, controlID), out o)) states[(t, controlID)] = o = Activator.CreateInstance(t);
            return o;
        }
    }

    public sealed class TextEditor
    {
        public Vector2 graphicalCursorPos;
    }
}
