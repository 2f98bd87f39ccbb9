// Stand-in for the game engine (UnityEngine.TextEditor, GUIUtility): Copy puts the content's
// text on the clipboard, which here is the string GUIUtility.systemCopyBuffer.
namespace UnityEngine
{
    public class TextEditor
    {
        bool focused;

        public GUIContent content = new GUIContent("");

        public void OnFocus() { focused = true; }

        public void Copy()
        {
            if (focused) GUIUtility.systemCopyBuffer = content.text;
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }
}
