/*
 * Caches its rigidbody in Awake and, each physics step, derives speed and local-frame velocities
 * for other code to read. CanMove and CanRotate are flags that this class only stores.
 */
using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// Reads its Rigidbody each physics step; CanMove and CanRotate are set by listeners (e.g. a
    /// GroundedControl's events).
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyExtension : MonoBehaviour
    {
        protected Rigidbody rBody;

        public bool CanMove { get; set; } = true;
        public bool CanRotate { get; set; } = true;
        public float Speed { get; private set; }
        public Vector3 LocalVelocity { get; private set; }
        public float ForwardSpeed { get; private set; }
        public Vector3 LocalAngularVelocity { get; private set; }

        protected virtual void Awake()
        {
            rBody = GetComponent<Rigidbody>();
        }

        protected virtual void FixedUpdate()
        {
            Speed = rBody.velocity.magnitude;
            // InverseTransformDirection ignores position and scale, so z is the speed along the
            // object's forward axis; moving backward gives a negative ForwardSpeed.
            LocalVelocity = transform.InverseTransformDirection(rBody.velocity);
            ForwardSpeed = LocalVelocity.z;
            LocalAngularVelocity = transform.InverseTransformDirection(rBody.angularVelocity);
        }
    }
}
