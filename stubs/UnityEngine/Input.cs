// Stand-in for the legacy UnityEngine.Input (keys, mouse buttons, mouse position, axes) and KeyCode; the host sets the state between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps host-set keys, mouse buttons and mouse position in static sets and arrays. BeginFrame
    /// turns what was pressed or released since the last frame into this frame's Down/Up. KeyCode
    /// holds only a few of Unity's keys, at Unity's values.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Alpha0 = 48,
        Alpha9 = 57,
        BackQuote = 96,
        G = 103,
        UpArrow = 273,
        DownArrow = 274
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PressedSinceFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_ReleasedSinceFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly bool[] s_MouseHeld = new bool[7];
        static readonly bool[] s_MousePressedSinceFrame = new bool[7];
        static readonly bool[] s_MouseReleasedSinceFrame = new bool[7];
        static readonly bool[] s_MouseDown = new bool[7];
        static readonly bool[] s_MouseUp = new bool[7];
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Vector3 s_MousePosition;

        // ---------------------------------------------------------------- host side

        /// <summary>Host: presses or releases a key; GetKeyDown/GetKeyUp report it during the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
                s_PressedSinceFrame.Add(key);
            else if (!held && s_Held.Remove(key))
                s_ReleasedSinceFrame.Add(key);
        }

        /// <summary>Host: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (s_MouseHeld[button] == held)
                return;
            s_MouseHeld[button] = held;
            if (held)
                s_MousePressedSinceFrame[button] = true;
            else
                s_MouseReleasedSinceFrame[button] = true;
        }

        /// <summary>Host: moves the mouse (screen pixels, origin bottom-left).</summary>
        public static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        /// <summary>Frame boundary: presses and releases since the last frame become this frame's Down/Up.</summary>
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_PressedSinceFrame);
            s_Up.Clear();
            s_Up.UnionWith(s_ReleasedSinceFrame);
            s_PressedSinceFrame.Clear();
            s_ReleasedSinceFrame.Clear();
            for (int i = 0; i < s_MouseHeld.Length; i++)
            {
                s_MouseDown[i] = s_MousePressedSinceFrame[i];
                s_MouseUp[i] = s_MouseReleasedSinceFrame[i];
                s_MousePressedSinceFrame[i] = false;
                s_MouseReleasedSinceFrame[i] = false;
            }
        }

        internal static void ResetState()
        {
            s_Held.Clear();
            s_PressedSinceFrame.Clear();
            s_ReleasedSinceFrame.Clear();
            s_Down.Clear();
            s_Up.Clear();
            for (int i = 0; i < s_MouseHeld.Length; i++)
            {
                s_MouseHeld[i] = false;
                s_MousePressedSinceFrame[i] = false;
                s_MouseReleasedSinceFrame[i] = false;
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
        }

        // ---------------------------------------------------------------- game side

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < s_MouseHeld.Length && (s_MouseHeld[button] || s_MouseDown[button]);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < s_MouseDown.Length && s_MouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < s_MouseUp.Length && s_MouseUp[button];
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // Any axis name missing from the table gives 0 here, while Unity throws for an axis
            // not set up in the Input Manager.
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
