using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Face the transfrom of this object down the veliocity of the rigid body
    /// </summary>
    public class FaceVelocity : UpdatingBehaviour
    {
        [SerializeField]
        [Tooltip("The rigidbody component")]
        private Rigidbody rBody = null;

        [Tooltip("The multipler for the direction")]
        [SerializeField]
        private float multiplier = 1;

        public override void ElectedUpdate()
        {
            // A zero velocity normalizes to zero, so the look target is the object's own position.
            // Only the multiplier's sign matters; a negative value faces against the motion.
            Vector3 direction = rBody.velocity.normalized;
            transform.LookAt(transform.position + direction * multiplier);
        }
    }
}
