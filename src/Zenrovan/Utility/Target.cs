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
    /// A target: a transform, or nothing
    /// </summary>
    public class Target
    {
        private readonly Transform transform;

        public Target()
        {
        }

        public Target(Transform transform)
        {
            this.transform = transform;
        }

        public bool IsEmpty => !transform;

        public Transform Transform => transform;

        public Vector3 Position => transform.position;
    }
}
