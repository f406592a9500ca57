using UnityEngine;

namespace Zenrovan.Rendering.Meshes
{
    /// <summary>
    /// A sorting layer chosen in the inspector, set on a renderer.
    /// </summary>
    [System.Serializable]
    public class SortingSetLayer
    {
        [SerializeField]
        [Tooltip("The name of the sorting layer")]
        private string sortingLayerName = "Default";

        public void Set(Renderer renderer)
        {
            renderer.sortingLayerName = sortingLayerName;
        }
    }
}
