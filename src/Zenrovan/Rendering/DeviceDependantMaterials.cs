/*
 * Picks one of three materials for this renderer on Awake, based on installed system memory and
 * checked from the highest threshold down.
 */
using UnityEngine;

namespace Zenrovan.Rendering
{
    [RequireComponent(typeof(Renderer))]
    public class DeviceDependantMaterials : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The material to use for low performance devices")]
        private Material highQualityMaterial;

        [Tooltip("The material to use for low performance devices")]
        [SerializeField]
        private Material mediumQualityMaterial;

        [SerializeField]
        [Tooltip("The material to use for low performance devices")]
        private Material lowQualityMaterial;

        private const int LOW_MEMORY_DEVICE = 400;
        private const int MEDIUM_MEMORY_DEVICE = 800;
        private const int HIGH_MEMORY_DEVICE = 1600;

        private void Awake()
        {
            Renderer renderer = GetComponent<Renderer>();

            // systemMemorySize is in megabytes. 1600 or more picks high, 800 to 1599 picks medium
            // and anything lower picks low, so a 1024 MB device gets the medium material.
            if (SystemInfo.systemMemorySize >= HIGH_MEMORY_DEVICE)
            {
                renderer.material = highQualityMaterial;
            }
            else if (SystemInfo.systemMemorySize >= MEDIUM_MEMORY_DEVICE)
            {
                renderer.material = mediumQualityMaterial;
            }
            else
            {
                // Also reached when the memory size is reported as zero.
                renderer.material = lowQualityMaterial;
            }

        }
    }
}
