// Stand-in for the Unity engine (engine not available here): Input driven by state that the start or tests
// set (no real devices: no key is down, no touch). Button "Down"/"Up" flags last one frame (cleared by Runner.Frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> _buttons = new HashSet<int>(), _buttonsDown = new HashSet<int>(), _buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; set; } = "";

        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));

        public static bool GetMouseButton(int button) => _buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => _buttonsUp.Contains(button);
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;

        /// <summary>Presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && _buttons.Add(button))
                _buttonsDown.Add(button);
            else if (!pressed && _buttons.Remove(button))
                _buttonsUp.Add(button);
        }

        internal static void EndFrame()
        {
            _buttonsDown.Clear();
            _buttonsUp.Clear();
            inputString = "";
            mouseScrollDelta = Vector2.zero;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        Backspace = 8, Return = 13, Space = 32, A = 97, D = 100, E = 101, F = 102, H = 104, Q = 113, S = 115, W = 119,
        KeypadMinus = 269, KeypadPlus = 270, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftAlt = 308
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    /// <summary>Holds the text and state of an on-screen keyboard (none is shown here).</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0) =>
            new TouchScreenKeyboard { text = text, active = true, status = Status.Visible };
    }
}
