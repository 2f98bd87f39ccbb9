// Stand-in for the game engine (UnityEngine.Rect).
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float right { get { return x + width; } }

        public void Set(float x, float y, float width, float height) { this = new Rect(x, y, width, height); }
    }
}
