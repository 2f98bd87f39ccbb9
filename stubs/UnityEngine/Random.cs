// Stand-in for the game engine (UnityEngine.Random).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        public static int RandomRange(int min, int max) { return Range(min, max); }
    }
}
