/*
 * Shows or hides a joystick hint as the tutorial step changes, driving its Animator through the
 * integer parameter "id". Each step number maps to one animation id, and the hint is hidden while
 * no controller is in use.
 */
using Zenrovan;
using UnityEngine;

public class JoystickTutorialController : MonoBehaviour {
    public Animator joystickTutorialAnimator;

    public void OnTutorialStepChange(int id) {

        // Returning here skips the switch, so the Animator parameter keeps its last value while no
        // controller is used.
        if (!CursorController.UsingController) {
            gameObject.SetActive(false);
            return;
        }

        // For steps above 9, both anchors are pinned to (0.25, 0.4) of the parent, which collapses
        // the anchor rectangle to a point; later lower steps keep this placement.
        if (id > 9) {
            var rectTransform = transform as RectTransform;
            rectTransform.anchorMax = new Vector2(0.25f, 0.4f);
            rectTransform.anchorMin = new Vector2(0.25f, 0.4f);
        }

        switch (id) {
            // White tile
            case 1:
            case 3:
            case 6:
            case 19:
            case 22:
            case 24:
                gameObject.SetActive(true);
                joystickTutorialAnimator.SetInteger("id", 1);
                break;
            case 5:
            case 9:
            case 21:
            case 26:
                gameObject.SetActive(true);
                // These steps pick animation id 5 or 2, depending on the cursor controller's
                // AlternativeControl setting.
                if (Singleton<CursorController>.Instance.AlternativeControl) {
                    joystickTutorialAnimator.SetInteger("id", 5);
                }
                else {
                    joystickTutorialAnimator.SetInteger("id", 2);
                }
                break;
            // Diagonal tile
            case 2:
            case 4:
            case 7:
            case 20:
            case 23:
            case 25:
                gameObject.SetActive(true);
                joystickTutorialAnimator.SetInteger("id", 3);
                break;
            // Multiple rectangle
            case 8:
                gameObject.SetActive(true);
                joystickTutorialAnimator.SetInteger("id", 4);
                break;
            // Disable
            default:
            case 0:
                joystickTutorialAnimator.SetInteger("id", 0);
                gameObject.SetActive(false);
                break;
        }
    }
}
