using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Public component allowing for easy ScreenShot capturing via UnityEvents
    /// </summary>
    public class ScreenShotCapture : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The image to apply the camera capture to")]
        private Image imageToApply = null;

        [SerializeField]
        [Tooltip("If the captured image should be timestamped")]
        private bool timeStamp = true;

        [SerializeField]
        [Tooltip("Mehods to invoke when a new picture is taken")]
        private UnityEvent onPictureTaken;

        [Tooltip("The time stamp format to apply")]
        [SerializeField]
        private string timeStampFormat = "ssmmHHddMMyyyy";
    
        /// <summary>
        /// Take a picture from the main camera and save it to app specific assets
        /// </summary>
        /// <param name="imageName">The image name suffix to use</param>
        public void TakePicture(string imageName)
        {
            // The suffix is appended straight after the name with no separator.
            string timeStampSuffix = timeStamp ? DateTime.Now.ToString(timeStampFormat) : string.Empty;
            // Subscribes per call and unsubscribes on the first capture event that follows, so
            // each call fires onPictureTaken once.
            ScreenShotManager.OnNewScreenCapture += PictureTaken;
            Singleton<ScreenShotManager>.Instance.TakeScreenShot(imageName + timeStampSuffix, imageToApply);
        }
    
        /// <summary>
        /// Callback for when a new picture has been taken
        /// </summary>
        /// <param name="newPicture">The new picture</param>
        private void PictureTaken(Texture2D newPicture)
        {
            ScreenShotManager.OnNewScreenCapture -= PictureTaken;
            onPictureTaken.Invoke();
        }
    }
}
