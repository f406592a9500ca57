// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): the device state that the host's
// part sets through Host.SetAxis, Host.SetButton, Host.PressKey, Host.MousePosition and friends.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }

        /// <summary>
        /// An axis that was never set gives 0, and a set value comes back unchanged. Unity throws
        /// an ArgumentException for an axis not defined in its input settings, and it smooths
        /// keyboard axes over frames.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// A button that was never set gives false. Unity throws an ArgumentException for a button
        /// not defined in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();

        internal static void EndFrame()
        {
            keysDown.Clear();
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

        /// <summary>Holds or releases a virtual button.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            if (held)
            {
                Input.buttons.Add(buttonName);
            }
            else
            {
                Input.buttons.Remove(buttonName);
            }
        }

        /// <summary>Presses a key: GetKeyDown answers true in the next frame; held until ReleaseKey.</summary>
        public static void PressKey(KeyCode key)
        {
            if (Input.keys.Add(key))
            {
                Input.keysDown.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.keys.Remove(key);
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
        G = 103,
        S = 115,
        X = 120
    }

    /// <summary>
    /// Unity's enum also has FaceDown, which is missing here.
    /// </summary>
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5
    }
}
