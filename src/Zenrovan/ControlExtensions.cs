using UnityEngine;

namespace Zenrovan
{
    public static class VectorExtensions
    {
        /// <summary>
        /// The signed angle from this vector to the other about Vector3.up
        /// </summary>
        public static float SignedAngle(this Vector3 from, Vector3 to)
        {
            return Vector3.SignedAngle(from, to, Vector3.up);
        }
    }

    public static class ParticleSystemExtensions
    {
        /// <summary>
        /// Sets the emission rate over time of the system
        /// </summary>
        public static void SetEmissionRate(this ParticleSystem system, float rate)
        {
            ParticleSystem.EmissionModule emission = system.emission;
            emission.rateOverTime = rate;
        }
    }
}
