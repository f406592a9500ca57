/*
 * Each frame, mirrors a Motor's TorquePoint on a Slider, lifted so it never shows below
 * minRunningRPMDisplay and optionally snapped to steps. It also plays limiterClip on an Animation
 * it adds to itself while the ratio is above limiterPoint.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Zenrovan.Vehicle
{
    [RequireComponent(typeof(Slider))]
    public class MotorRPMSlider : MonoBehaviour 
    {
        [Tooltip("The motor simulator that we are displaying rpm for")]
        [SerializeField] Motor motorSimulator;
        [SerializeField][Tooltip("If we should target the player motor")]
        bool targetPlayer;
        
        [SerializeField][Tooltip("The minimum rpm to display when running")]
        float minRunningRPMDisplay = .1f;
        [SerializeField][Tooltip("The rpm point where we play the animation")]
        float limiterPoint = .975f;
        [SerializeField]
        [Tooltip("The increments to move in, this can create a digital effect, leave as 0f for smooth")]
        float increments = .05f;
        [SerializeField][Tooltip("The animation to play when on the limiter")]
        AnimationClip limiterClip;

        float rpmRange;
        Slider rpmSlider;
        int animationBoolHash;
        Animation flashAnimation;

        void Awake()
        {
            flashAnimation = gameObject.AddComponent<Animation>();

            rpmSlider = GetComponent<Slider>();

            if (targetPlayer)
            {
                motorSimulator = GameObject.FindWithTag("Player").GetComponent<Motor>();
            }

            // This is the span left above the floor. At the default 0.1 it is 0.9, so TorquePoint
            // 0 shows 0.1 and TorquePoint 1 shows 1.
            rpmRange = 1f - minRunningRPMDisplay;

            flashAnimation.AddClip(limiterClip, limiterClip.name);
        }

        void Update()
        {
            float point = motorSimulator.TorquePoint * rpmRange + minRunningRPMDisplay;

            if (increments != 0f)
            {
                // This snaps to the nearest step. TorquePoint 0.53 gives 0.577, and 0.577 ÷ 0.05 =
                // 11.54, which rounds to 12, giving 0.6.
                point = Mathf.RoundToInt(point / increments) * increments;
            }

            rpmSlider.value = point;

            if (flashAnimation)
                Animate();
        }

        void Animate()
        {
            // The raw TorquePoint is compared here, not the lifted slider value.
            if (motorSimulator.TorquePoint > limiterPoint)
            {
                flashAnimation.Play(limiterClip.name);
            }
            else
            {
                flashAnimation.Stop();
            }
        }
    }
}
