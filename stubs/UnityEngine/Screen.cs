// Stand-in for Unity's Screen: width, height and dpi (800 x 480 at 160 dpi), sleepTimeout and the
// autorotate flags (kept, nothing else).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            sleepTimeout = -2;   // Unity's SleepTimeout.SystemSetting
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
        }
    }
}
