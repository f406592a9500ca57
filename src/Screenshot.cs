/*
 * Keyboard-driven capture tool checked each LateUpdate: S toggles continuous capture, G takes one
 * grab, and X starts a slow-motion ease. While capturing, Time.captureFramerate is fixed so game
 * time advances a constant step per frame, and each frame is saved as a PNG in a fresh numbered
 * folder under Captures. Time scale eases toward timeScaleMin in slow motion and back toward 1
 * otherwise.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {

    public bool capture;
    public bool screenGrab;

    public string folder = "ScreenshotFolder";

    public int frameRate = 60;
    public int overSize = 2;

    private string realFolder = string.Empty;
    private bool firstFrame = true;

    private bool slowMo;
    private float timeScaleMin = 0.01f;
    private float timeScaleSpeed = 0.2f;

    private bool m_hideUI = true;

    private void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.S)) {
            capture = !capture;
            Debug.Log(capture ? "Capturing started" : "Capturing finished");
        }

        if (Input.GetKeyDown(KeyCode.G)) {
            screenGrab = true;
            Debug.Log("Taking Screen Grab");
        }

        if (Input.GetKeyDown(KeyCode.X)) {
            slowMo = !slowMo;
        }

        if (capture || screenGrab) {
            if (firstFrame) {
                Debug.Log("First Frame");
                folder = "Captures/" + folder;
                realFolder = folder;
                var i = 1;
                // Appends 1, 2 and so on until the name is free, e.g. if Captures/ScreenshotFolder
                // exists, Captures/ScreenshotFolder1 is tried next. The Captures prefix is added
                // only once because firstFrame then stays false.
                while (System.IO.Directory.Exists(realFolder)) {
                    realFolder = folder + i;
                    i++;
                }
                System.IO.Directory.CreateDirectory(realFolder);
                firstFrame = false;
            }

            if (Time.captureFramerate != frameRate) {
                Time.captureFramerate = frameRate;
            }

            // Files are named by frame count padded to four digits, e.g. frame 37 gives "0037
            // shot.png". overSize multiplies the output resolution.
            var name = string.Format("{0}/{1:D04} shot.png", realFolder, Time.frameCount);
            Application.CaptureScreenshot(name, overSize);
            screenGrab = false;

        } else if (Time.captureFramerate != 0) {
            Time.captureFramerate = 0;
        }

        if (slowMo) {
            Time.timeScale = Mathf.SmoothStep(Time.timeScale, timeScaleMin, Time.unscaledDeltaTime/timeScaleSpeed);
            // Slow motion switches itself off near the minimum, so the following frames ease the
            // time scale back toward 1.
            if (Time.timeScale <= timeScaleMin + 0.001f)
                slowMo = false;
        }
        else {
            Time.timeScale = Mathf.SmoothStep(Time.timeScale, 1f, Time.unscaledDeltaTime/timeScaleSpeed);
        }
    }
}
