/*
 * A ScriptableObject asset that holds meshes and hands out a random one, drawn from Unity's global
 * generator or from a given System.Random. It can also assign that mesh to a GameObject's
 * MeshFilter.
 */
using Zenrovan.Collections;
using UnityEngine;

namespace Zenrovan.Rendering.Meshes
{
    public class MeshCollection : ScriptableObject, IAssetCollection
    {
        [SerializeField]
        [Tooltip("The collection of meshes")]
        private Mesh[] meshes;

        public int Count { get { return meshes.Length; } }

        public object GetRandom()
        {
            // Both overloads treat the upper bound as exclusive, so indices run from 0 to Length -
            // 1. An empty array makes the index throw.
            return meshes[Random.Range(0, meshes.Length)];
        }

        public object GetRandom(System.Random random)
        {
            return meshes[random.Next(0, meshes.Length)];
        }

        /// <summary>
        /// Applies a random mesh; an object without a MeshFilter is logged and left as it is.
        /// </summary>
        public void Apply(GameObject obj)
        {
            MeshFilter filter = obj.GetComponent<MeshFilter>();

            if (!filter)
            {
                Debug.Log(obj.name + " does not contain a sprite renderer yet is trying to apply a sprite");
                return;
            }

            filter.mesh = (Mesh)GetRandom();
        }
    }
}
