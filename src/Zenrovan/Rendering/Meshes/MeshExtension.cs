/*
 * Configures this object's mesh and renderer once, on Awake. It can mark the mesh dynamic and set
 * its sorting layer and order.
 */
using UnityEngine;

namespace Zenrovan.Rendering.Meshes
{
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class MeshExtension : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("If we should use the shared mesh or create a new instance")]
        [Header("General")]
        private bool useSharedMesh = false;

        [Tooltip("If we should mark the mesh dynamic to receive frequent updates")]
        [SerializeField]
        private bool markDynamic = false;

        [Header("Sorting")]
        [SerializeField]
        [Tooltip("If we should alter the sorting order of the mesh")]
        private bool alterSortingOrder = false;

        [SerializeField]
        [Tooltip("The layer to set")]
        private SortingSetLayer layer;

        [SerializeField]
        [Tooltip("The order that we want to be in the set layer")]
        private int orderInLayer;

        private Mesh mesh;
        private MeshRenderer meshRenderer;
        private Vector3[] newVertices;
        private Vector3[] currentVertices;

        public Mesh TargetMesh
        {
            get
            {
                if (mesh == null)
                {
                    // sharedMesh is the asset that every user shares, while mesh gives this filter
                    // its own copy. The choice is read only on first access and then cached, so
                    // changing useSharedMesh later has no effect.
                    mesh = useSharedMesh ? GetComponent<MeshFilter>().sharedMesh : GetComponent<MeshFilter>().mesh;
                }

                return mesh;
            }
        }

        private void Awake()
        {
            meshRenderer = GetComponent<MeshRenderer>();

            if (markDynamic)
            {
                // MarkDynamic hints that vertex data will be updated often, and it applies to
                // whichever mesh TargetMesh resolved.
                TargetMesh.MarkDynamic();
            }

            if (alterSortingOrder)
            {
                layer.Set(meshRenderer);
                // The order is set after the layer and only ranks renderers within that layer.
                meshRenderer.sortingOrder = orderInLayer;
            }
        }
    }
}
