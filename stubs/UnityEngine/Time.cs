// Stand-in for Unity's Time: deltaTime (1 / targetFrameRate, 60 while unset, times timeScale),
// time, realtimeSinceStartup (unscaled), frameCount and timeScale; the host's frames advance them.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.deltaTime; }
        }

        // Game time in seconds: the sum of the frames' deltaTime.
        public static float time
        {
            get { return (float)Engine.time; }
        }

        // Unscaled seconds since the start.
        public static float realtimeSinceStartup
        {
            get { return (float)Engine.realtime; }
        }

        public static int frameCount
        {
            get { return Engine.frameCount; }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value < 0f ? 0f : value; }
        }
    }
}
