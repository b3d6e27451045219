/*
 * Maps a swipe vector to one of four direction flags, or None.
 */
using UnityEngine;

public static class FingerGestures {

    [System.Flags]
    public enum SwipeDirection
    {
        Right = (1 << 0),
        Left = (1 << 1),
        Up = (1 << 2),
        Down = (1 << 3),

        None = 0,

        All = (Right | Left | Up | Down),
        Vertical = (Up | Down),
        Horizontal = (Right | Left)
    }

    /// <summary>
    /// dir is used as a 2D vector with z dropped and should be normalised; tolerance 0.25 gives
    /// threshold 0.75, so (0.6, 0.8) fails Right and matches Up. Axes are tested right, left, up,
    /// down, and the first match wins.
    /// </summary>
    public static SwipeDirection GetSwipeDirection( Vector3 dir, float tolerance )
    {
        float dirTolerance = Mathf.Clamp01( 1 - tolerance );

        if( Vector2.Dot( dir, Vector2.right ) >= dirTolerance )
            return SwipeDirection.Right;

        if( Vector2.Dot( dir, -Vector2.right ) >= dirTolerance )
            return SwipeDirection.Left;

        if( Vector2.Dot( dir, Vector2.up ) >= dirTolerance )
            return SwipeDirection.Up;

        if( Vector2.Dot( dir, -Vector2.up ) >= dirTolerance )
            return SwipeDirection.Down;

        return SwipeDirection.None;
    }
}
