using UnityEngine;
using System.Collections.Generic;
using Zenrovan.Particles;

namespace Zenrovan.Vehicle
{
    public abstract class WheelEffects : MonoBehaviour 
    {
        [SerializeField][Tooltip("The wheel collider that we are using to emit particles")]
        protected WheelCollider wheelCollider;
        [SerializeField][Tooltip("The threshold for triggering wheel spin")]
        protected float wheelSpinThreshold = .3f;
        [Tooltip("The spin to pass throgh the event")]
        [SerializeField] protected float spinMultiplier = 10f;

        protected WheelHit wheelHit;
        protected abstract void Spin(float amount);
        /// <summary>
        /// Static and keyed by collider, so only the first effect on a wheel reads the ground hit
        /// and the others reuse it. The owner's entry goes when it is destroyed, and the next effect on
        /// that wheel to step takes it over.
        /// </summary>
        protected static Dictionary<WheelCollider, WheelEffects> wheelHitInformation = new Dictionary<WheelCollider, WheelEffects>();
        protected virtual void Awake()
        {
            if (!wheelHitInformation.ContainsKey(wheelCollider))
            {
                wheelHitInformation.Add(wheelCollider, this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (wheelHitInformation.TryGetValue(wheelCollider, out WheelEffects owner) && ReferenceEquals(owner, this))
            {
                wheelHitInformation.Remove(wheelCollider);
            }
        }

        void FixedUpdate()
        {
            CheckWheelSpin();
        }

        void CheckWheelSpin()
        {
            // Takes over a wheel whose owner was destroyed; throws if the collider is null.
            wheelHitInformation.TryAdd(wheelCollider, this);
            WheelEffects instanceEffects = wheelHitInformation[wheelCollider];

            if (instanceEffects == this)
            {
                // Only the owner refreshes the hit; the others read its copy, which may be a frame
                // old depending on update order.
                wheelCollider.GetGroundHit(out wheelHit);
            }

            WheelHit information = instanceEffects.getWheelHit();

            if (Mathf.Abs(information.forwardSlip) > wheelSpinThreshold)
            {
                // Example: slip 0.5 with multiplier 10 gives 5; slip below the threshold sends 0.
                Spin(Mathf.Abs(information.forwardSlip) * spinMultiplier);
            }
            else
            {
                Spin(0f);
            }
        }

        WheelHit getWheelHit()
        {
            return wheelHit;
        }
    }
}
