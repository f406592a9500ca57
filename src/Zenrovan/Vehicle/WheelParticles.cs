/*
 * Turns the wheel-spin amount from WheelEffects into particles, driving both the emission rate and
 * each new particle's lifetime from that one value.
 */
using UnityEngine;
using Zenrovan.Particles;

namespace Zenrovan.Vehicle
{
    [RequireComponent(typeof(ParticleSystemExtension))]
    public class WheelParticles : WheelEffects 
    {
        ParticleSystemExtension particles;

        protected override void Awake()
        {
            base.Awake();

            particles = GetComponent<ParticleSystemExtension>();
        }
        protected override void Spin(float amount)
        {
            particles.LerpEmissionRate(amount);
            var main = particles.System.main;
            // The amount is used directly as seconds, so a spin of 5 gives 5-second particles and
            // a spin of 0 gives zero lifetime.
            main.startLifetime = amount;
        }
    }
}
