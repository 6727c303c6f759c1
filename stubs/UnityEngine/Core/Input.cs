// Stand-in for the Unity engine: Input (no device here: nothing is touched; a key or mouse button is pressed only when the host asks, EngineHost.PressKey/PressMouse).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5,
        NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11, OneTimeCode = 12
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool mousePresent { get { return true; } }
        /// <summary>
        /// anyKey and anyKeyDown stay false even while a key pressed through the host is down.
        /// Unity gives true then.
        /// </summary>
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        // the frame each key (a mouse button is KeyCode.Mouse0..2) went down and the frame it came up, as the host pressed it
        internal static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>(), s_Up = new Dictionary<KeyCode, int>();
        internal static void Reset() { s_Down.Clear(); s_Up.Clear(); s_MousePosition = Vector3.zero; }
        static int Frame(Dictionary<KeyCode, int> frames, KeyCode key) { int f; return frames.TryGetValue(key, out f) ? f : -1; }
        public static bool GetKey(KeyCode key) { int d = Frame(s_Down, key); return d >= 0 && d <= Time.frameCount && Time.frameCount < Frame(s_Up, key); }
        /// <summary>
        /// The string overloads ignore the name and give false, even for a key the host pressed.
        /// Unity reads the named key.
        /// </summary>
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(KeyCode key) { return Frame(s_Down, key) == Time.frameCount; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetKeyUp(KeyCode key) { return Frame(s_Up, key) == Time.frameCount; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Buttons and axes always read false or 0 and never throw. Unity reads them from the Input
        /// Manager and throws ArgumentException for an axis that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static void ResetInputAxes() { }
    }
}
