/*
 * Scales every LensFlare under this object in inverse proportion to its distance from a target on
 * each interval update from the base class. The target defaults to the object tagged MainCamera.
 */
using UnityEngine;

namespace Zenrovan.Rendering
{
    public class LensFlareGroupScale : FastBehaviour
    {
        [SerializeField]
        [Tooltip("The target transform to scale with")]
        private Transform target;

        [Tooltip("The intensity to apply to rhe flare")]
        [SerializeField]
        private float intensity = 5;
        private LensFlare[] lensFlares;
        private float[] defaultBrightness;

        private void Awake()
        {
            lensFlares = GetComponentsInChildren<LensFlare>();
            defaultBrightness = new float[lensFlares.Length];

            for (int i = 0; i < lensFlares.Length; i++)
            {
                // Brightness is cached once, so each update scales from the starting value instead
                // of compounding.
                defaultBrightness[i] = lensFlares[i].brightness;
            }

            if (!target)
            {
                target = GameObject.FindWithTag("MainCamera").transform;
            }
        }

        protected override void IntervalUpdate()
        {
            UpdateFlares();
        }

        public void UpdateFlares()
        {
            float distance = Vector3.Distance(this.transform.position, target.position);

            for (int i = 0; i < lensFlares.Length; i++)
            {
                // Example: starting brightness 2, intensity 5 and distance 10 give 2 × 5 / 10 = 1.
                lensFlares[i].brightness = defaultBrightness[i] * intensity / distance;
            }
        }
    }
}
