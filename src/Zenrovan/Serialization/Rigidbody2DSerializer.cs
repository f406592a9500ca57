using UnityEngine;

namespace Zenrovan.Serialization
{
    /// <summary>
    /// The velocities of a 2D rigidbody, to be put back later.
    /// </summary>
    public class Rigidbody2DSerializer
    {
        private Vector2 velocity;
        private float angularVelocity;

        public Rigidbody2DSerializer(Rigidbody2D rBody)
        {
            velocity = rBody.velocity;
            angularVelocity = rBody.angularVelocity;
        }

        public void Apply(Rigidbody2D rBody)
        {
            rBody.velocity = velocity;
            rBody.angularVelocity = angularVelocity;
        }
    }
}
