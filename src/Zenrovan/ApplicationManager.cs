using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// Keeps the application's pause state and the last portrait or landscape orientation the
    /// device reported, read each frame.
    /// </summary>
    public class ApplicationManager : Singleton<ApplicationManager>
    {
        public static bool paused;

        public static DeviceOrientation LastScreenOrientation { get; private set; }

        /// <summary>
        /// Pause or resume the application
        /// </summary>
        /// <param name="pause">If the application is paused</param>
        public static void Pause(bool pause)
        {
            paused = pause;
        }

        private void Update()
        {
            DeviceOrientation orientation = Input.deviceOrientation;

            if(orientation >= DeviceOrientation.Portrait && orientation <= DeviceOrientation.LandscapeRight)
            {
                LastScreenOrientation = orientation;
            }
        }
    }

    public static class DeviceOrientationExtensions
    {
        /// <summary>
        /// The screen orientation of a portrait or landscape device orientation; any other lets the screen rotate
        /// </summary>
        public static ScreenOrientation ToScreenOrientation(this DeviceOrientation orientation)
        {
            switch(orientation)
            {
                case DeviceOrientation.Portrait:
                    return ScreenOrientation.Portrait;
                case DeviceOrientation.PortraitUpsideDown:
                    return ScreenOrientation.PortraitUpsideDown;
                case DeviceOrientation.LandscapeLeft:
                    return ScreenOrientation.LandscapeLeft;
                case DeviceOrientation.LandscapeRight:
                    return ScreenOrientation.LandscapeRight;
                default:
                    return ScreenOrientation.AutoRotation;
            }
        }
    }
}
