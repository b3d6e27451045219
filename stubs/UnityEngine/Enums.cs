// Stand-in for Unity's enums KeyCode, TouchPhase, SendMessageOptions and ForceMode, the Touch
// struct, and the UnityEngine.SocialPlatforms namespace (empty here: nothing in it is used).
namespace UnityEngine
{
    // The keys the game reads (the values are Unity's).
    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum ForceMode
    {
        Impulse = 1
    }

    // One finger on the screen (Input.touches has none).
    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Only so that `using UnityEngine.SocialPlatforms;` compiles.
    internal static class SocialPlatformsNamespace
    {
    }
}
