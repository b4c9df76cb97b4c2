// Stand-in for Unity's Input, fed by the start program's commands through StandIn.InputState; written for this project, not the engine's code.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return InputState.mousePosition; }
        }

        public static bool anyKeyDown
        {
            get { return InputState.down.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return InputState.held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputState.down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InputState.up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            return InputState.GetAxis(axisName);
        }
    }
}

namespace StandIn
{
    using UnityEngine;

    /// <summary>What the player's commands feed to Input: keys and buttons go down for one frame and stay held until released.</summary>
    public static class InputState
    {
        internal static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> frameAxes = new HashSet<string>();

        public static void SetMousePosition(float x, float y)
        {
            Vector3 before = mousePosition;
            mousePosition = new Vector3(x, y, 0f);
            SetAxisForFrame("Mouse X", (x - before.x) / 20f);
            SetAxisForFrame("Mouse Y", (y - before.y) / 20f);
        }

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>An axis value that lasts one frame, such as a scroll of the mouse wheel.</summary>
        public static void SetAxisForFrame(string axis, float value)
        {
            axes[axis] = value;
            frameAxes.Add(axis);
        }

        internal static float GetAxis(string axis)
        {
            if (axes.TryGetValue(axis, out float v))
            {
                return v;
            }
            if (axis == "Horizontal")
            {
                return (held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow) ? 1f : 0f) - (held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow) ? 1f : 0f);
            }
            if (axis == "Vertical")
            {
                return (held.Contains(KeyCode.W) || held.Contains(KeyCode.UpArrow) ? 1f : 0f) - (held.Contains(KeyCode.S) || held.Contains(KeyCode.DownArrow) ? 1f : 0f);
            }
            return 0f;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string axis in frameAxes)
            {
                axes.Remove(axis);
            }
            frameAxes.Clear();
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            held.Clear();
            EndFrame();
        }
    }
}
