// Stand-in for the game engine's immediate-mode GUI (UnityEngine.GUI). Nothing is drawn: each
// OnGUI pass records its windows, texts and buttons, one line each, for the player to print
// (Engine.ScreenText). A caption the player presses waits until a button of that caption is
// drawn, which then returns true once.
using System.Text;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin m_Skin;
        static readonly StringBuilder pass = new StringBuilder();
        static int depth;
        internal static string pendingPress;

        public static GUISkin skin
        {
            get { return m_Skin ?? (m_Skin = new GUISkin()); }
            set { m_Skin = value; }
        }

        internal static void Reset()
        {
            m_Skin = null;
            pendingPress = null;
        }

        internal static void BeginPass()
        {
            pass.Clear();
            depth = 0;
        }

        internal static string EndPass() { return pass.ToString(); }

        internal static void Record(string line)
        {
            foreach (string part in line.TrimEnd('\n').Split('\n')) pass.Append(' ', depth * 2).Append(part).Append('\n');
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("[window] " + text);
            depth++;
            func(id);
            depth--;
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, text); }

        public static bool Button(Rect position, string text)
        {
            Record("[button] " + text);
            if (pendingPress != text) return false;
            pendingPress = null;
            return true;
        }

        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

        public static void Label(Rect position, string text, GUIStyle style) { Record(text); }

        public static string TextArea(Rect position, string text)
        {
            if (!string.IsNullOrEmpty(text)) Record(text);
            return text;
        }

        public static string TextArea(Rect position, string text, GUIStyle style) { return TextArea(position, text); }

        public static void DrawTexture(Rect position, Texture image) { }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) { return value; }
    }
}
