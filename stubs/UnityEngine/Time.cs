// Stand-in for the game engine (UnityEngine.Time): frame count and times from the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;

        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Reset()
        {
            frameCount = 0;
            timeScale = 1f;
            time = deltaTime = 0f;
            lastFrame = clock.Elapsed.TotalSeconds;
        }

        internal static void NextFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // No cap is applied here; Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = (float)(now - lastFrame) * timeScale;
            lastFrame = now;
            time += deltaTime;
            frameCount++;
        }
    }
}
