/*
 * Turns vertical sync on, at one vblank per frame, when this object starts.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
    private void Start() {
        QualitySettings.vSyncCount = 1;
    }
}
