// Stand-in for Unity's Input: keys, mouse button 0 and position and acceleration as the host sets
// them (no touches: the screen is not touched); the Down/Up forms come from the change between this
// frame and the last.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static bool nextMouse, mouse, lastMouse;
        static Vector3 nextMousePosition, currentMousePosition;

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !lastKeys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouse;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouse && !lastMouse;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouse && lastMouse;
        }

        public static Vector3 mousePosition
        {
            get { return currentMousePosition; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Vector3 acceleration
        {
            get { return Host.Acceleration; }
        }

        internal static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
                nextKeys.Add(key);
            else
                nextKeys.Remove(key);
        }

        internal static void SetMouse(bool pressed, Vector3 position)
        {
            nextMouse = pressed;
            nextMousePosition = position;
        }

        // At the start of each frame: what the host set becomes this frame's state.
        internal static void Roll()
        {
            HashSet<KeyCode> old = lastKeys;
            lastKeys = keys;
            old.Clear();
            old.UnionWith(nextKeys);
            keys = old;
            lastMouse = mouse;
            mouse = nextMouse;
            currentMousePosition = nextMousePosition;
        }

        internal static void Clear()
        {
            nextKeys.Clear();
            keys.Clear();
            lastKeys.Clear();
            nextMouse = mouse = lastMouse = false;
            nextMousePosition = currentMousePosition = Vector3.zero;
        }
    }
}
