using UnityEngine;

namespace Zenrovan
{
    public static class CollisionForce
    {
        /// <summary>The force of a collision: its impulse over the physics step.</summary>
        public static float GetForce(this Collision collision)
        {
            return collision.impulse.magnitude / Time.fixedDeltaTime;
        }

        /// <summary>
        /// The relative speed times the bodies' mass (the other's too when given) over the physics step.
        /// </summary>
        public static float GetForce(this Collision2D collision, Rigidbody2D body, Rigidbody2D other)
        {
            float mass = body.mass + (other ? other.mass : 0);
            return collision.relativeVelocity.magnitude * mass / Time.fixedDeltaTime;
        }
    }
}
