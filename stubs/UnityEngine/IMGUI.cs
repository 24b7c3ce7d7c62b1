// Engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent, Event,
// TextEditor). Controls record what they show through GUI.Record ("label TEXT", "button CAPTION",
// "toggle on|off CAPTION", "textfield textfieldN: TEXT"); layout calls do nothing. Buttons, toggles
// and text fields answer the device through GUI.Click and GUI.Type, for the next OnGUI pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class GUI
    {
        private static string clicked;
        private static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        private static int fields;
        private static GUISkin mSkin;

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>Setting null brings back the default skin, as the engine does.</summary>
        public static GUISkin skin
        {
            get { return mSkin ?? (mSkin = new GUISkin()); }
            set { mSkin = value; }
        }

        /// <summary>
        /// A click for the next OnGUI pass: its first Button with this caption returns true, or its
        /// first Toggle with it flips. False (and nothing happens) when the last pass drew no such control.
        /// </summary>
        public static bool Click(string caption)
        {
            if (!Drawn.Any(d => Caption(d, "button ") == caption.Trim() || Caption(d, "toggle on ") == caption.Trim()
                || Caption(d, "toggle off ") == caption.Trim())) return false;
            clicked = caption.Trim();
            return true;
        }

        /// <summary>
        /// Text for the next OnGUI pass: text fields are named by their order in a pass ("textfield1",
        /// "textfield2", ...), as `look` shows them; the named one returns this text once.
        /// False (and nothing happens) when the last pass drew no such field.
        /// </summary>
        public static bool Type(string name, string text)
        {
            if (!Drawn.Any(d => d.StartsWith("textfield " + name + ":"))) return false;
            typed[name] = text;
            return true;
        }

        private static string Caption(string drawn, string kind)
        {
            return drawn.StartsWith(kind) ? drawn.Substring(kind.Length).Trim() : null;
        }

        internal static void BeginPass()
        {
            fields = 0;
            Event e = new Event();
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                if (k == KeyCode.None || !Input.GetKeyDown(k)) continue;
                e.type = EventType.KeyDown;
                e.keyCode = k;
                break;
            }
            Event.current = e;
        }

        internal static void EndPass()
        {
            clicked = null;
            typed.Clear();
        }

        internal static bool DoButton(string caption)
        {
            Record("button " + caption);
            if (clicked == null || clicked != caption.Trim()) return false;
            clicked = null;
            return true;
        }

        internal static bool DoToggle(bool value, string caption)
        {
            Record("toggle " + (value ? "on " : "off ") + caption);
            if (clicked == null || clicked != caption.Trim()) return value;
            clicked = null;
            return !value;
        }

        internal static string DoTextField(string text)
        {
            string name = "textfield" + (++fields);
            string input;
            if (typed.TryGetValue(name, out input))
            {
                typed.Remove(name);
                text = input;
            }
            Record("textfield " + name + ": " + text);
            return text;
        }

        /// <summary>
        /// The position is ignored, and Label here also ignores its style, whereas Unity draws
        /// these controls inside the given position with the given style.
        /// </summary>
        public static bool Button(Rect position, string text) { return DoButton(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("label " + text); }
        /// <summary>
        /// Empty body, so the window cannot be dragged; in Unity this makes the given area a drag
        /// handle.
        /// </summary>
        public static void DragWindow(Rect position) { }
        public delegate void WindowFunction(int id);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("window " + text);
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        /// <summary>
        /// Each overload gives back scrollPosition unchanged, so nothing ever scrolls; Unity
        /// returns the position after the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        /// <summary>
        /// The option holds no size, unlike Unity's, which carries the width, height or expand flag
        /// it was given.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label " + text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label " + text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.DoButton(content.text); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.DoToggle(value, content.text); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoToggle(value, text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoTextField(text); }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUIContent
    {
        internal readonly string text;
        internal readonly string tooltip;
        public GUIContent(string text) : this(text, "") { }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip; }
    }

    /// <summary>
    /// Only two of Unity's nine anchors, at the engine's values.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        internal readonly string name;
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        internal GUIStyle(string name) { this.name = name; }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            alignment = other.alignment;
            // Only the name, alignment and normal text color are copied; Unity copies every
            // setting of the style.
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }

        /// <summary>The current skin's style of that name.</summary>
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
    }

    /// <summary>A skin: the named styles; GetStyle makes a style for any name it is asked for.</summary>
    public class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUIStyle box { get; set; } = new GUIStyle("box");
        public GUIStyle button { get; set; } = new GUIStyle("button");
        public GUIStyle label { get; set; } = new GUIStyle("label");
        public GUIStyle toggle { get; set; } = new GUIStyle("toggle");
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle("horizontalscrollbar");
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle("verticalscrollbar");

        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle s in new[] { box, button, label, toggle, horizontalScrollbar, verticalScrollbar })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            // An unknown name gets a new blank style, which is kept and handed out again for the
            // same name in any letter case; Unity reports the missing style instead.
            GUIStyle style;
            if (!styles.TryGetValue(styleName, out style)) styles[styleName] = style = new GUIStyle(styleName);
            return style;
        }
    }

    /// <summary>
    /// Only three of the engine's event types, at its values.
    /// </summary>
    public enum EventType { MouseDown = 0, KeyDown = 4, Repaint = 7 }

    /// <summary>The pass's event: KeyDown with its keyCode when a key went down this frame, else Repaint.</summary>
    public class Event
    {
        public static Event current { get; set; } = new Event();
        public EventType type { get; set; } = EventType.Repaint;
        public KeyCode keyCode { get; set; }
        public bool isKey { get { return type == EventType.KeyDown; } }
    }

    public class TextEditor
    {
        public GUIContent content { get; set; } = new GUIContent("");
        /// <summary>
        /// Empty bodies: nothing is selected or copied, unlike Unity, where Copy puts the selected
        /// text on the system clipboard.
        /// </summary>
        public void SelectAll() { }
        public void Copy() { }
    }
}
