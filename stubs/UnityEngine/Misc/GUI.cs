// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility,
// GUILayoutUtility, Event, and the Font and TextAnchor of styles): nothing is drawn; the texts shown are kept
// and a button or toggle is pressed only when a test or the host clicks it (GUIDevice); a field or slider gives
// back the value passed in; colours, matrix, styles and the clipboard are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    // Part of the Unity engine stand-in, not a Unity API: the user in front of the immediate-mode GUI. The player
    // loop runs one GUI pass (OnGUI) a frame; the texts that the last pass showed are kept window by window (by
    // the window's title; "" outside windows), and a click made between two frames presses, in the next pass, the
    // first button or toggle of that text (in the window of that title, if given); a click on nothing is lost.
    public static class GUIDevice
    {
        private static readonly List<KeyValuePair<string, string>> clicks = new List<KeyValuePair<string, string>>();
        private static Dictionary<string, List<string>> shown = new Dictionary<string, List<string>>();
        private static Dictionary<string, List<string>> drawing = new Dictionary<string, List<string>>();

        internal static string CurrentWindow = string.Empty;

        public static void Click(string text, string window = null)
        {
            clicks.Add(new KeyValuePair<string, string>(window, text));
        }

        // The texts (labels, buttons, toggles, fields) that the last GUI pass showed in the window of that title.
        public static IList<string> Texts(string window)
        {
            List<string> texts;
            return shown.TryGetValue(window, out texts) ? texts : new List<string>();
        }

        public static void Reset()
        {
            clicks.Clear();
            shown = new Dictionary<string, List<string>>();
            drawing = new Dictionary<string, List<string>>();
            CurrentWindow = string.Empty;
        }

        internal static void BeginPass()
        {
            drawing = new Dictionary<string, List<string>>();
            CurrentWindow = string.Empty;
        }

        internal static void EndPass()
        {
            shown = drawing;
            clicks.Clear();
        }

        // Shows a text in the current window; true if a click pressed it.
        internal static bool Show(string text)
        {
            List<string> texts;
            if (!drawing.TryGetValue(CurrentWindow, out texts))
            {
                texts = new List<string>();
                drawing[CurrentWindow] = texts;
            }
            texts.Add(text);
            var click = clicks.FindIndex(c => c.Value == text && (c.Key == null || c.Key == CurrentWindow));
            if (click < 0)
            {
                return false;
            }
            clicks.RemoveAt(click);
            return true;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleRight = 5
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }

    public class Font : Object
    {
    }

    public class Event
    {
        // No input reaches the GUI here: the only event is the layout pass.
        private static readonly Event layout = new Event { type = EventType.Layout };

        public static Event current
        {
            get { return layout; }
        }

        public EventType type { get; set; }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public string name { get; set; } = string.Empty;
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        // One line of the font's size (13 pixels for the default font) with Arial's line spacing.
        public float lineHeight
        {
            get { return Mathf.Round((fontSize > 0 ? fontSize : 13) * 1.15f); }
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };

        public GUIStyle GetStyle(string styleName)
        {
            if (string.Equals(styleName, box.name, System.StringComparison.OrdinalIgnoreCase))
            {
                return box;
            }
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' Layout");
            return new GUIStyle();
        }
    }

    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            Width,
            Height,
            MaxHeight
        }

        internal readonly Type type;
        internal readonly float value;

        internal GUILayoutOption(Type type, float value)
        {
            this.type = type;
            this.value = value;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin skinValue;

        public static GUISkin skin
        {
            get
            {
                if (skinValue == null)
                {
                    skinValue = ScriptableObject.CreateInstance<GUISkin>();
                    skinValue.name = "GameSkin";
                }
                return skinValue;
            }
            set { skinValue = value; }
        }

        public static bool enabled { get; set; } = true;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static bool Button(Rect position, string text)
        {
            return GUIDevice.Show(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            GUIDevice.Show(text);
        }

        public static void Box(Rect position, string text)
        {
            GUIDevice.Show(text);
        }

        // The window's contents are laid out (drawing nothing) and it stays where it was.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            var outer = GUIDevice.CurrentWindow;
            GUIDevice.CurrentWindow = text;
            try
            {
                func(id);
            }
            finally
            {
                GUIDevice.CurrentWindow = outer;
            }
            return clientRect;
        }

        public static void DragWindow()
        {
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Type.Width, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Type.Height, height);
        }

        public static GUILayoutOption MaxHeight(float maxHeight)
        {
            return new GUILayoutOption(GUILayoutOption.Type.MaxHeight, maxHeight);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUIDevice.Show(text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIDevice.Show(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUIDevice.Show(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return GUIDevice.Show(text) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            GUIDevice.Show(text);
            return text;
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            GUIDevice.Show(text);
            return text;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return value;
        }

        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options)
        {
            return value;
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            return selected;
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            return selected;
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void BeginArea(Rect screenRect, string text, GUIStyle style)
        {
        }

        public static void EndArea()
        {
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return GUI.Window(id, screenRect, func, text);
        }
    }

    public static class GUILayoutUtility
    {
        // The space reserved in the layout: the fixed size of the options, else the size asked for.
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options)
        {
            foreach (var option in options)
            {
                if (option.type == GUILayoutOption.Type.Width)
                {
                    width = option.value;
                }
                else if (option.type == GUILayoutOption.Type.Height)
                {
                    height = option.value;
                }
                else if (option.type == GUILayoutOption.Type.MaxHeight)
                {
                    height = Mathf.Min(height, option.value);
                }
            }
            return new Rect(0f, 0f, width, height);
        }
    }

    public static class GUIUtility
    {
        // The system clipboard: kept here, no other program shares it.
        public static string systemCopyBuffer { get; set; } = string.Empty;

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            var pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
                * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
