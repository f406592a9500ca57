/*
 * Counts clicks on this UI element and, once the serialized tap count falls to zero, reports the
 * achievement as fully complete through Social.Active. Awake saves the starting count so
 * ResetTapCount can restore it, and OnExternalClick lets other code count a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;

public class AchievementUnlocker : MonoBehaviour, IPointerClickHandler {

    [SerializeField]
    private string achievementID;

    [SerializeField]
    private int requiredTap = 1;
    private int originalRequiredTap;

    private void Awake() {
        originalRequiredTap = requiredTap;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // unlock achievement every clicked by required amount of time
        requiredTap--;
        // The test is <= because the counter keeps going down, so every click after the threshold
        // reports again.
        if (requiredTap <= 0) {
            UnlockAchievement();
        }
    }

    public void OnExternalClick() {
        OnPointerClick(null);
    }

    public void ResetTapCount() {
        requiredTap = originalRequiredTap;
    }

    public void UnlockAchievement() {
        Social.ReportProgress(achievementID, 100, null);
    }
}
