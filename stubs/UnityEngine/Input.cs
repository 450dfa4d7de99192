// Stand-in for the Unity engine (engine not available here): Input driven by state that the start or tests
// set (no real devices). Button and key "Down"/"Up" flags last one frame (cleared by Runner.Frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> _buttons = new HashSet<int>(), _buttonsDown = new HashSet<int>(), _buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
        static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; set; } = "";

        public static int touchCount => _touches.Length;
        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetMouseButton(int button) => _buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => _buttonsUp.Contains(button);
        public static bool GetKey(KeyCode key) => _keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        /// <summary>Presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed) => Set(_buttons, _buttonsDown, _buttonsUp, button, pressed);

        public static void SetKey(KeyCode key, bool pressed) => Set(_keys, _keysDown, _keysUp, key, pressed);

        /// <summary>The touches of the coming frame (none: pass nothing).</summary>
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

        static void Set<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T item, bool pressed)
        {
            if (pressed && held.Add(item))
                down.Add(item);
            else if (!pressed && held.Remove(item))
                up.Add(item);
        }

        internal static void EndFrame()
        {
            _buttonsDown.Clear();
            _buttonsUp.Clear();
            _keysDown.Clear();
            _keysUp.Clear();
            inputString = "";
            mouseScrollDelta = Vector2.zero;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, LeftCommand = 310, RightCommand = 309,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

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
