// Stand-in for UnityEngine.Input (with KeyCode, Touch and TouchPhase), driven by the host through the
// Set* methods. A change the host makes between frames shows from the next frame: GetKeyDown/Up (and
// the mouse buttons' Down/Up, a touch's Began/Ended) last that one frame and are cleared at its end.
// A touch's phase is the host's; after a frame Began/Moved become Stationary. GetAxis returns the raw
// value (no smoothing); the host has no scroll wheel, so "Mouse ScrollWheel" is always 0. As on a phone
// (simulateMouseWithTouches), the first touch also drives mouse button 0 and mousePosition.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly List<Touch> s_touches = new List<Touch>();
        static Vector3 s_mousePosition;

        static Input() { Engine.onFrameEnd += EndFrame; }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static int touchCount { get { return s_touches.Count; } }

        public static Touch GetTouch(int index) { return s_touches[index]; }

        // "Submit" is Return or KeypadEnter, "Cancel" is Escape.
        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Submit": return GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.KeypadEnter);
                case "Cancel": return GetKeyDown(KeyCode.Escape);
                default: throw new ArgumentException("Input Button " + buttonName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            }
        }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical": return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                case "Mouse ScrollWheel": return 0f;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            }
        }

        static float Axis(KeyCode neg, KeyCode negAlt, KeyCode pos, KeyCode posAlt)
        {
            return (GetKey(pos) || GetKey(posAlt) ? 1f : 0f) - (GetKey(neg) || GetKey(negAlt) ? 1f : 0f);
        }

        static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }

        // --- The host's side ---

        /// <summary>Presses (down true) or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? s_held.Add(key) : s_held.Remove(key)) (down ? s_down : s_up).Add(key);
        }

        /// <summary>Presses or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
        public static void SetMouseButton(int button, bool down) { SetKey(MouseKey(button), down); }

        public static void SetMousePosition(Vector2 position) { s_mousePosition = new Vector3(position.x, position.y, 0f); }

        /// <summary>Puts a finger (id 0 unless given) on the screen with the given phase. After a frame
        /// Began and Moved turn Stationary, Ended and Canceled go.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position, int fingerId = 0)
        {
            int i = s_touches.FindIndex(t => t.fingerId == fingerId);
            Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase };
            if (i >= 0) s_touches[i] = touch;
            else s_touches.Add(touch);
            if (s_touches[0].fingerId != fingerId) return;
            SetMousePosition(position);
            SetMouseButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
        }

        public static void ClearTouches() { s_touches.Clear(); }

        static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Count; i++)
            {
                Touch t = s_touches[i];
                t.phase = TouchPhase.Stationary;
                s_touches[i] = t;
            }
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
