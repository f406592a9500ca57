using UnityEngine;

namespace Zenrovan.Rendering.Meshes
{
    /// <summary>
    /// A mesh vertex, known by its position.
    /// </summary>
    public class SmartVertex
    {
        public Vector3 point;

        public SmartVertex(Vector3 point)
        {
            this.point = point;
        }
    }
}
