/*
 * Each frame, points a Spine bone toward a target. The target is the first selected block or, when
 * none is selected and moving is set, one of the two tagged player characters, chosen by this
 * object's height. The target's position is reprojected onto this object's depth, converted to
 * bone-local coordinates, clamped to radius and written as the bone position. SetMoving switches
 * the character fallback on and off.
 */
using Zenrovan;
using Spine.Unity;
using UnityEngine;

public class SpineBoneFollowMouse : MonoBehaviour {
    public SkeletonRenderer skeletonRenderer;
    public string boneName;
    public float radius = 0.7f;

    private Spine.Bone bone;
    private Camera mainCamera;
    private Transform cameraTransform;
    private Transform characterGood;
    private Transform characterEvil;

    private bool moving;

    private void Start() {
        mainCamera = Camera.main;
        cameraTransform = mainCamera.transform;

        var good = GameObject.FindGameObjectWithTag("Player Good");
        var evil = GameObject.FindGameObjectWithTag("Player Evil");
        if (good != null) {
            characterGood = good.transform;
        }
        if (evil != null) {
            characterEvil = evil.transform;
        }
    }

    private void Update() {
        Transform target = null;
        for (int i = 0; i < BlockController.AllBlockControllers.Count; i++) {
            if (BlockController.AllBlockControllers[i].IsSelected) {
                target = BlockController.AllBlockControllers[i].transform;
                break;
            }
        }

        if (target == null) {
            if (moving) {
                // Objects above the local origin follow the good character, and those at or below
                // it follow the evil one. Either may be null if its tag was missing in Start.
                if (transform.localPosition.y > 0) {
                    target = characterGood;
                }
                else {
                    target = characterEvil;
                }
            }
            else {
                return;
            }
        }

        if (target == null) {
            return;
        }

        Vector3 center = mainCamera.WorldToScreenPoint(target.position);
        // Going to screen space and back places the target on this object's z plane, using the
        // camera-to-object depth as distance, so targets on other depths still line up on screen.
        center = mainCamera.ScreenToWorldPoint(new Vector3(center.x, center.y, transform.position.z - cameraTransform.position.z));

        if (bone == null) {
            if (string.IsNullOrEmpty(boneName))
                return;
            bone = skeletonRenderer.skeleton.FindBone(boneName);
            if (bone == null)
                return;
        }

        Vector2 localCenter = bone.WorldToLocal(transform.InverseTransformPoint(center));

        // make sure the point is contained inside the circle
        if (localCenter.magnitude > radius)
            localCenter = localCenter.normalized*radius;

        // Swapping and negating the components turns the point 90 degrees, e.g. local (1, 0)
        // becomes (0, 1).
        bone.SetPosition(new Vector2(-localCenter.y, localCenter.x));
        bone.Update();
    }

    public void SetMoving(bool isMoving) {
        moving = isMoving;
    }
}
