/*
 * Turns this object each update to face a Target, using the target transform's back direction as
 * its up vector. The target comes from the inspector, or from CameraManager.Current when
 * targetCurrentCamera is set, and is wrapped into setTarget in Awake. OurTarget and ClearTarget
 * let other code replace or empty it. The rotation either snaps or eases by lerpSpeed.
 */
using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Tween to look along an axis, by default this uses the right axis of the targetted transform
    /// </summary>
    public class LookAt : UpdatingBehaviour, ITargeter
    {
        [SerializeField]
        [Tooltip("If we should automatically target the current camera")]
        private bool targetCurrentCamera = false;

        [SerializeField]
        [Tooltip("The target to look at")]
        private UnityEngine.Transform target = null;

        [SerializeField]
        [Tooltip("If we should slowly rotate towards the target")]
        private bool lerpLookAt = false;

        [Tooltip("The look at speed")]
        [SerializeField]
        private float lerpSpeed = 10;

        private Target setTarget = new Target();

        /// <summary>
        /// The target asigned to this look at
        /// </summary>
        public Target OurTarget
        {
            get
            {
                return setTarget;
            }
            set
            {
                setTarget = value;
            }
        }

        private void Awake()
        {
            if(targetCurrentCamera)
            {
                // This overrides any inspector target, so the camera wins when both are set.
                target = CameraManager.Current.transform;
            }

            if(target)
            {
                setTarget = new Target(target);
            }
        }

        public override void ElectedUpdate()
        {
            if(setTarget.IsEmpty)
            {
                return;
            }

            if(setTarget.Transform)
            {
                if(!lerpLookAt)
                {
                    transform.rotation = Quaternion.LookRotation(setTarget.Position - transform.position, setTarget.Transform.TransformDirection(Vector3.back));
                }
                else
                {
                    // The blend factor is lerpSpeed times deltaTime, so at 10 and 0.02 seconds the
                    // rotation moves a fifth of the way each frame. Quaternion.Lerp clamps a
                    // factor above 1, which gives a snap.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(setTarget.Position - transform.position, setTarget.Transform.TransformDirection(Vector3.back)), lerpSpeed * Time.deltaTime);
                }
            }
            else
            {
                // Only targets backed by a transform are turned to; a non-empty Target without a
                // Transform logs this error on every update.
                Debug.LogError("LookAt currently does not support Target with position");
            }
        }

        /// <summary>
        /// Clear the current set target if there is one
        /// </summary>
        public void ClearTarget()
        {
            setTarget = new Target();
        }
    }
}
