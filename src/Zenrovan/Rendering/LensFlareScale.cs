/*
 * Sets this object's lens flare brightness to intensity divided by its distance from a target,
 * which defaults to the object tagged MainCamera.
 */
using UnityEngine;

namespace Zenrovan.Rendering
{
    [RequireComponent(typeof(LensFlare))]
    public class LensFlareScale : FastBehaviour
    {
        [SerializeField]
        [Tooltip("The target transform to scale with")]
        private Transform target;

        private LensFlare lensFlare;

        [Tooltip("The intensity to apply to rhe flare")]
        [SerializeField]
        private float intensity = 5;

        private void Awake()
        {
            lensFlare = GetComponent<LensFlare>();

            if (!target)
            {
                target = GameObject.FindWithTag("MainCamera").transform;
            }
        }

        protected override void IntervalUpdate()
        {
            UpdateFlare();
        }

        public void UpdateFlare()
        {
            // No starting brightness is kept here, so intensity 5 at distance 2.5 gives exactly 2,
            // whatever the flare had before.
            lensFlare.brightness = intensity / Vector3.Distance(this.transform.position, target.position);
        }
    }
}
