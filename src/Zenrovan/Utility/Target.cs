using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Something that aims at a target
    /// </summary>
    public interface ITargeter
    {
        Target OurTarget { get; set; }

        void ClearTarget();
    }

    /// <summary>
    /// A target: a transform, a fixed position, or nothing
    /// </summary>
    public class Target
    {
        private readonly Transform transform;
        private readonly Vector3 position;
        private readonly bool hasPosition;

        public Target()
        {
        }

        public Target(Transform transform)
        {
            this.transform = transform;
        }

        public Target(Vector3 position)
        {
            this.position = position;
            hasPosition = true;
        }

        public bool IsEmpty => !transform && !hasPosition;

        public Transform Transform => transform;

        public Vector3 Position => transform ? transform.position : position;
    }
}
