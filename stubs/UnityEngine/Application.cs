// Stand-in for Unity's Application: LoadLevel (by name, done at the end of the frame),
// loadedLevelName, OpenURL and Quit (logged; Quit sets Host.QuitRequested) and targetFrameRate.
namespace UnityEngine
{
    public static class Application
    {
        static int _targetFrameRate = -1;

        // -1 while unset (the frames then run at 60 per second).
        public static int targetFrameRate
        {
            get { return _targetFrameRate; }
            set { _targetFrameRate = value; }
        }

        public static string loadedLevelName
        {
            get { return Engine.loadedLevelName; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            Host.Write("open url: " + url, false);
        }

        public static void Quit()
        {
            Host.Write("application quit", false);
            Host.QuitRequested = true;
        }
    }
}
