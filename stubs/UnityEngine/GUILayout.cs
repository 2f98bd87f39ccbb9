// Stand-in for the game engine's automatic-layout GUI (UnityEngine.GUILayout), recorded as GUI is.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

        public static void EndScrollView() { }
    }

    public sealed class GUILayoutOption
    {
    }
}
