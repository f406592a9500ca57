using UnityEngine;

namespace Zenrovan.Serialization
{
    /// <summary>
    /// The position, rotation and scale of a transform, to be put back later.
    /// </summary>
    public class TransformSerializer
    {
        private Vector3 position;
        private Quaternion rotation;
        private Vector3 scale;

        public TransformSerializer(Transform transform)
        {
            position = transform.position;
            rotation = transform.rotation;
            scale = transform.localScale;
        }

        public void Apply(Transform transform)
        {
            transform.position = position;
            transform.rotation = rotation;
            transform.localScale = scale;
        }
    }
}
