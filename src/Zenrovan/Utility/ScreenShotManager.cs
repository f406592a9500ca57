using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Takes screen shots at the end of the frame, saves them as png files under the app's
    /// persistent data and tells the listeners
    /// </summary>
    public class ScreenShotManager : Singleton<ScreenShotManager>
    {
        /// <summary>
        /// Event for each new screen capture
        /// </summary>
        public static event Action<Texture2D> OnNewScreenCapture;

        /// <summary>
        /// Take a screen shot and save it as imageName.png
        /// </summary>
        /// <param name="imageName">The image's file name, without extension</param>
        /// <param name="image">The image to show the capture on, or null</param>
        public void TakeScreenShot(string imageName, Image image)
        {
            StartCoroutine(Capture(imageName, image));
        }

        private IEnumerator Capture(string imageName, Image image)
        {
            yield return new WaitForEndOfFrame();

            Texture2D picture = ScreenCapture.CaptureScreenshotAsTexture();
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, imageName + ".png"), picture.EncodeToPNG());

            if(image)
            {
                image.sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
            }

            if(OnNewScreenCapture != null)
            {
                OnNewScreenCapture(picture);
            }
        }
    }
}
