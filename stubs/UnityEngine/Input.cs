// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): the device state that the host's
// part sets through Host.SetAxis, Host.SetButton, Host.PressKey, Host.MousePosition and friends.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<string> buttonsUp = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
            buttons.Clear();
            keys.Clear();
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
    }

    public static partial class Host
    {
        /// <summary>Sets a virtual axis (Horizontal, Vertical, Mouse X ...) until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>Holds or releases a virtual button; GetButtonDown/Up answer true in the next frame.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            if (held && Input.buttons.Add(buttonName))
            {
                Input.buttonsDown.Add(buttonName);
            }
            else if (!held && Input.buttons.Remove(buttonName))
            {
                Input.buttonsUp.Add(buttonName);
            }
        }

        /// <summary>Presses a key: GetKeyDown answers true in the next frame, GetKey until ReleaseKey.</summary>
        public static void PressKey(KeyCode key)
        {
            if (Input.keys.Add(key))
            {
                Input.keysDown.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (Input.keys.Remove(key))
            {
                Input.keysUp.Add(key);
            }
        }

        public static Vector3 MousePosition
        {
            get { return Input.mousePosition; }
            set { Input.mousePosition = value; }
        }

        public static DeviceOrientation DeviceOrientation
        {
            get { return Input.deviceOrientation; }
            set { Input.deviceOrientation = value; }
        }

        public static void SetJoystickNames(params string[] names)
        {
            Input.joystickNames = names;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }
}
