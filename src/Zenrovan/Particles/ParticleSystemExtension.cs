/*
 * Each call moves the particle system's emission rate one frame-scaled step toward the requested
 * rate, so repeated calls ease it there.
 */
using UnityEngine;

namespace Zenrovan.Particles
{
    /// <summary>
    /// Eases its ParticleSystem's emission rate toward the rate it is given.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemExtension : MonoBehaviour
    {
        [SerializeField][Tooltip("How fast the emission rate eases toward its target, per second")]
        private float lerpSpeed = 10f;

        public ParticleSystem System { get; private set; }

        private void Awake()
        {
            System = GetComponent<ParticleSystem>();
        }

        public void LerpEmissionRate(float rate)
        {
            ParticleSystem.EmissionModule emission = System.emission;
            // Reads the current constant and writes a constant back, replacing any curve. With
            // lerpSpeed 10 and deltaTime 0.02, t is 0.2, so one call from 0 toward 100 gives 20.
            emission.rateOverTime = Mathf.Lerp(emission.rateOverTime.constant, rate, lerpSpeed * Time.deltaTime);
        }
    }
}
