/*
 * Applies torque about one local axis, scaled by rotationSpeed. The amount comes either from an
 * input axis or, when autoRotation is on, from a damped controller that turns toward Target.
 * GroundedCheck decides on each physics step whether torque is applied at all. The axis vector is
 * computed once in Awake.
 */
using Zenrovan.General;
using UnityEngine;

namespace Zenrovan.Control.Movement
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyRotation : RigidbodyControl
    {
        [Header("General")]
        [SerializeField]
        [Tooltip("The name of the axis that we are monitoring")]
        private string axisKey = "Horizontal";
        [SerializeField]
        [Tooltip("The axis that we will rotate around")]
        private Axis3 axis;
        [Tooltip("The speed that we rotate at")]
        [SerializeField]
        private float rotationSpeed = 10;
        [Tooltip("When we should enable rotation")]
        [SerializeField]
        private GroundedMode rotateWhenGrounded = GroundedMode.NOT_GROUNDED;

        [Tooltip("If we should auto rotate to desired rotation")]
        [SerializeField]
        [Header("Auto Rotation")]
        private bool autoRotation;
        [Tooltip("The damping for auto rotation")]
        [SerializeField]
        private float rotationDamping = 15;

        private Rigidbody rbody;
        private IContactControl groundedControl;
        /// <summary>
        /// Computed once in Awake, so a later change to axis does not update this vector.
        /// </summary>
        private Vector3 rotationAxis;

        public Transform Target { get; set; }

        private bool Grounded
        {
            get
            {
                if (groundedControl != null)
                {
                    return groundedControl.Contacting;
                }
                return true;
            }
        }
        protected override void Awake()
        {
            base.Awake();
            rbody = GetComponent<Rigidbody>();
            groundedControl = GetComponent<IContactControl>();
            rotationAxis = axis.ToVector3();
        }

        private void FixedUpdate()
        {
            if (GroundedCheck())
            {
                float moveAmount = autoRotation ? AutoRotate() : Input.GetAxis(axisKey);
                if (moveAmount != 0)
                {
                    // Example: an input of 0.5 with speed 10 gives a torque of 5 about the local
                    // axis.
                    rbody.AddRelativeTorque(moveAmount * rotationSpeed * rotationAxis);
                }
            }
        }

        private bool GroundedCheck()
        {
            switch (rotateWhenGrounded)
            {
                case GroundedMode.GROUNDED:
                    return Grounded;
                case GroundedMode.NOT_GROUNDED:
                    return !Grounded;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Automatically rotate toward <see cref="Target"/>
        /// </summary>
        /// <returns></returns>
        private float AutoRotate()
        {
            if(!Target)
            {
                // Without a target the controller asks for no turn.
                return 0;
            }

            float offset = GetAngleOffset();
            // Example: an offset of 30° with damping 15 gives 2, clamped to 1. An offset of 6°
            // gives 0.4.
            float output = Mathf.Clamp(offset / rotationDamping, -1f, 1f);
            if (offset != 0)
            {
                // The angular speed about the axis (degrees) is subtracted on the same scale, so
                // the turn slows as it nears the target and stops at it.
                output -= Vector3.Dot(rbody.angularVelocity, transform.TransformDirection(rotationAxis)) * Mathf.Rad2Deg / rotationDamping;
            }


            return output;
        }

        private float GetAngleOffset()
        {
            switch (axis)
            {
                case Axis3.X:
                    return transform.rotation.SignedXAngle(Target.rotation);
                case Axis3.Y:
                    return transform.rotation.SignedYAngle(Target.rotation);
                // Any axis other than X or Y is measured about Z.
                default:
                    return transform.rotation.SignedZAngle(Target.rotation);
            }

        }
    }
}
