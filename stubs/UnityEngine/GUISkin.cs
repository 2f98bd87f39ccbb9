// Stand-ins for the game engine's GUI looks (UnityEngine.GUISkin, GUIStyle, GUIContent):
// plain holders, as nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle label = new GUIStyle();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            // An unknown name gets a new empty style here, kept for later calls; Unity's skin logs
            // a warning instead.
            if (!styles.TryGetValue(styleName, out style)) styles[styleName] = style = new GUIStyle { name = styleName };
            return style;
        }
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }
}
