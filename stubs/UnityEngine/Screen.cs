// Stand-in for Unity's Screen: width, height and dpi that the host sets (800 x 480 at 160 dpi by
// default), sleepTimeout and the autorotate flags (kept, nothing else).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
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
            width = 800;
            height = 480;
            dpi = 160f;
            sleepTimeout = -2;   // Unity's SleepTimeout.SystemSetting
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
        }
    }
}
