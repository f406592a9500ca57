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
    }
}
