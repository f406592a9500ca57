using UnityEngine;
using Zenrovan.Control;

namespace Zenrovan.FauxPhysics
{
    /// <summary>
    /// Casts its length down its own -up each physics step and reports what it touches.
    /// </summary>
    public class RaycastSpring : MonoBehaviour, IContactControl
    {
        [SerializeField][Tooltip("The length of the spring, from this transform down its -up")]
        private float length = 1f;

        public bool Grounded { get; private set; }
        public bool Contacting => Grounded;
        public Transform Contact { get; private set; }
        public Vector3 ContactPoint { get; private set; }

        private void FixedUpdate()
        {
            RaycastHit hit;
            Grounded = Physics.Raycast(transform.position, -transform.up, out hit, length);
            Contact = Grounded ? hit.transform : null;
            ContactPoint = hit.point;
        }
    }
}
