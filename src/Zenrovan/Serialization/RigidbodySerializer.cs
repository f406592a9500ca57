using UnityEngine;

namespace Zenrovan.Serialization
{
    /// <summary>
    /// The velocities of a rigidbody, to be put back later.
    /// </summary>
    public class RigidbodySerializer
    {
        private Vector3 velocity;
        private Vector3 angularVelocity;

        public RigidbodySerializer(Rigidbody rBody)
        {
            velocity = rBody.velocity;
            angularVelocity = rBody.angularVelocity;
        }

        public void Apply(Rigidbody rBody)
        {
            rBody.velocity = velocity;
            rBody.angularVelocity = angularVelocity;
        }
    }
}
