/*
 * Reports the good-air achievement once the local height reaches heightRequired, then disables
 * itself so the check and report stop.
 */
using UnityEngine;

public class BeachBall : MonoBehaviour {

    [SerializeField]
    private float heightRequired = 20;

    private void Update() {
        if (transform.localPosition.y >= heightRequired) {
            UnityEngine.Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_GOOD_AIR.ToString(), 100, null);
            enabled = false;
        }
    }
}
