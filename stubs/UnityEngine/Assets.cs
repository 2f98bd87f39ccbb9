// Stand-ins for the game engine's plain assets: blank placeholders, as no art is here.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }

        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}
