// Stand-in for Unity's Debug: Log and LogWarning go to Host.Log (and the console), LogError to
// Host.Log and Host.Errors.
namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Host.Write(Text(message), false);
        }

        public static void LogWarning(object message)
        {
            Host.Write(Text(message), false);
        }

        public static void LogError(object message)
        {
            Host.Write(Text(message), true);
        }
    }
}
