/*
 * Lets events start a named animation on track 0 of the SkeletonAnimation on this object, either
 * looped or played once. The component is fetched in Start, so calls made before then, or on an
 * object without it, do nothing.
 */
using UnityEngine;

public class SpineAnimationExtension : MonoBehaviour {

    private Spine.Unity.SkeletonAnimation skeletonAnimation;

    private void Start() {
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
    }

    public void SetAnimationLoop(string animationName) {
        if (skeletonAnimation != null)
            skeletonAnimation.AnimationState.SetAnimation(0, animationName, true);
    }

    public void SetAnimation(string animationName) {
        if (skeletonAnimation != null)
            skeletonAnimation.AnimationState.SetAnimation(0, animationName, false);
    }
}
