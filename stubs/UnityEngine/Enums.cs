// Stand-in for Unity's enums KeyCode, TouchPhase, SendMessageOptions and ForceMode, the Touch
// struct, and the UnityEngine.SocialPlatforms namespace (empty here: nothing in it is used).
namespace UnityEngine
{
    // Unity's key codes (the values are Unity's).
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    // One finger on the screen; the host fills these in for Input.touches.
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Only so that `using UnityEngine.SocialPlatforms;` compiles.
    internal static class SocialPlatformsNamespace
    {
    }
}
