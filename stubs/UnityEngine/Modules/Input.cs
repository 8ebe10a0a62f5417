// Stand-in for UnityEngine (InputLegacyModule): Input, Touch, TouchPhase, KeyCode, driven by the host between frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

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

    // Host side: the HostXxx methods set the state the next frame reads. Down/Up states and touch
    // Began/Ended phases last exactly one frame (they are aged after LateUpdate), so the host must
    // run at least one frame between a press and its release.
    public static class Input
    {
        const float mouseSensitivity = 0.1f;   // Unity's default for the "Mouse X"/"Mouse Y" axes

        static Vector3 mousePos, lastFrameMousePos;
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();

        static Input() { EngineLoop.AfterLateUpdate += EndFrame; }

        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static bool mousePresent => true;

        public static Vector3 mousePosition => mousePos;
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Mouse ScrollWheel"));
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && mouseUp[button];

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
            return touchList[index];
        }

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);
        public static bool anyKey => keysHeld.Count > 0 || mouseHeld.Any(b => b);
        public static bool anyKeyDown => keysDown.Count > 0 || mouseDown.Any(b => b);

        /// <summary>
        /// Unity throws ArgumentException for a key name it does not know; here a name that does
        /// not parse to a KeyCode makes GetKey, GetKeyDown and GetKeyUp return false.
        /// </summary>
        static bool TryKey(string name, out KeyCode k) => Enum.TryParse(name.Replace(" ", ""), true, out k);

        // "Mouse X"/"Mouse Y": this frame's pointer movement in pixels times 0.1; "Horizontal"/"Vertical":
        // arrow or WASD keys held; any axis the host has set overrides these.
        public static float GetAxis(string axisName)
        {
            if (axisOverride.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Mouse X": return (mousePos.x - lastFrameMousePos.x) * mouseSensitivity;
                case "Mouse Y": return (mousePos.y - lastFrameMousePos.y) * mouseSensitivity;
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                case "Mouse ScrollWheel": return 0;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        /// <summary>
        /// Unity moves GetAxis values for keys smoothly toward their target over several frames,
        /// and GetAxisRaw gives the unsmoothed value; here both return the same value, which jumps
        /// at once to -1, 0 or 1.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        static float KeyAxis(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2) =>
            (GetKey(pos1) || GetKey(pos2) ? 1 : 0) - (GetKey(neg1) || GetKey(neg2) ? 1 : 0);

        // ---- Host side ----

        public static void HostSetMousePosition(Vector3 position) => mousePos = new Vector3(position.x, position.y, 0);

        public static void HostSetMouseButton(int button, bool down)
        {
            if (down && !mouseHeld[button]) mouseDown[button] = true;
            if (!down && mouseHeld[button]) mouseUp[button] = true;
            mouseHeld[button] = down;
        }

        // Moves the mouse and sets the left button.
        public static void HostSetMouse(Vector3 position, bool leftDown)
        {
            HostSetMousePosition(position);
            HostSetMouseButton(0, leftDown);
        }

        // One finger as on a device: down on a new finger begins it, a new position moves it, up ends it.
        // With simulateMouseWithTouches the mouse follows the first finger, as Unity does on a phone.
        public static void HostTouch(int fingerId, Vector2 position, bool down)
        {
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            bool first = i == 0 || (i < 0 && touchList.Count == 0);
            if (i < 0)
            {
                if (!down) return;
                touchList.Add(new Touch { fingerId = fingerId, position = position, rawPosition = position, phase = TouchPhase.Began, tapCount = 1, pressure = 1 });
            }
            else
            {
                var t = touchList[i];
                var delta = position - t.position;
                t.deltaPosition += delta;
                t.position = position;
                t.rawPosition = position;
                if (!down) t.phase = TouchPhase.Ended;
                else if (delta.sqrMagnitude > 0 && t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
                touchList[i] = t;
            }
            if (first && simulateMouseWithTouches) HostSetMouse(position, down);
        }

        // Replaces all touches with the given ones, phases as given.
        public static void HostSetTouches(params Touch[] newTouches)
        {
            touchList.Clear();
            touchList.AddRange(newTouches ?? new Touch[0]);
        }

        public static void HostSetKey(KeyCode key, bool down)
        {
            if (down && keysHeld.Add(key)) keysDown.Add(key);
            if (!down && keysHeld.Remove(key)) keysUp.Add(key);
            releaseAfterFrame.Remove(key);
        }

        // A key press: down for the next frame, released after it.
        public static void HostPressKey(KeyCode key)
        {
            HostSetKey(key, true);
            releaseAfterFrame.Add(key);
        }

        // Sets an axis value (e.g. "Mouse ScrollWheel"); NaN removes the override.
        public static void HostSetAxis(string axisName, float value)
        {
            if (float.IsNaN(value)) axisOverride.Remove(axisName);
            else axisOverride[axisName] = value;
        }

        public static void ResetInputAxes()
        {
            Array.Clear(mouseDown, 0, 3);
            Array.Clear(mouseUp, 0, 3);
            keysDown.Clear();
            keysUp.Clear();
            lastFrameMousePos = mousePos;
        }

        // After LateUpdate: one-frame states end, touches age, and pending key releases happen.
        static void EndFrame()
        {
            Array.Clear(mouseDown, 0, 3);
            Array.Clear(mouseUp, 0, 3);
            keysDown.Clear();
            keysUp.Clear();
            lastFrameMousePos = mousePos;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                var t = touchList[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                // Unity counts quick repeated taps in tapCount and reports the time since the last
                // change in deltaTime; here tapCount is always 1 and deltaTime is never set.
                t.tapCount = 1;
                touchList[i] = t;
            }
            foreach (var k in releaseAfterFrame.ToList()) HostSetKey(k, false);
            releaseAfterFrame.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
