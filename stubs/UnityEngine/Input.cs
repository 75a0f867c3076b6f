// Stand-in for Unity's UnityEngine.Input: keys, mouse buttons, mouse axes and joystick names, fed by the Host
// (or a test) through the Press/Hold/Release/MoveMouse calls below, which take effect at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> toPress = new HashSet<KeyCode>(), toRelease = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static Vector3 mouseDelta, pendingDelta;
        internal static readonly List<string> Joysticks = new List<string>();

        // The engine's input manager buttons that the game reads directly (the game's project settings).
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            ["Cancel"] = new[] { KeyCode.Escape, KeyCode.JoystickButton1 },
            ["Use"] = new[] { KeyCode.E, KeyCode.JoystickButton2 },
        };

        /// <summary>Presses a key (or KeyCode.Mouse0..6) for one frame.</summary>
        public static void Press(KeyCode key) { toPress.Add(key); tapped.Add(key); }
        /// <summary>Presses a key and keeps it down until Release.</summary>
        public static void Hold(KeyCode key) { toPress.Add(key); tapped.Remove(key); }
        public static void Release(KeyCode key) => toRelease.Add(key);
        /// <summary>Moves the mouse by that much over the next frame (z is the scroll wheel).</summary>
        public static void MoveMouse(Vector3 delta) { pendingDelta += delta; mousePosition += new Vector3(delta.x, delta.y, 0f); }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in toRelease) if (held.Remove(k)) up.Add(k);
            foreach (KeyCode k in toPress) if (held.Add(k)) down.Add(k);
            toPress.Clear(); toRelease.Clear();
            mouseDelta = pendingDelta; pendingDelta = Vector3.zero;
        }

        internal static void EndFrame()
        {
            foreach (KeyCode k in tapped) toRelease.Add(k);
            tapped.Clear();
        }

        internal static IEnumerable<KeyCode> KeysDown => down;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>Key by its input-manager name ("return", "enter" = the keypad's, "a", "space").</summary>
        public static bool GetKeyDown(string name) => GetKeyDown(name == "enter" ? KeyCode.KeypadEnter : (KeyCode)System.Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true));
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static Vector3 mousePosition { get; set; }
        static Touch[] touches = new Touch[0];
        /// <summary>Sets the fingers on the screen, from the next read on (none by default).</summary>
        public static void SetTouches(params Touch[] current) => touches = current ?? new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool touchSupported { get; set; }
        public static string[] GetJoystickNames() => Joysticks.ToArray();

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
                case "Mouse ScrollWheel": return mouseDelta.z;
            }
            return Button(axisName).Any(GetKey) ? 1f : 0f;
        }
        public static bool GetButton(string buttonName) => Button(buttonName).Any(GetKey);
        public static bool GetButtonDown(string buttonName) => Button(buttonName).Any(GetKeyDown);
        public static bool GetButtonUp(string buttonName) => Button(buttonName).Any(GetKeyUp);

        static KeyCode[] Button(string name) =>
            buttons.TryGetValue(name, out KeyCode[] keys) ? keys : throw new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
    }
}
