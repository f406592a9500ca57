/*
 * Each physics step it sums the translated inputs of every ControlInput entry into one force and
 * applies it at forcePosition. The force is applied in world space, or converted from this
 * transform's local space first. GroundedCheck can limit the push to frames with ground contact or
 * to frames without it.
 */
using Zenrovan.General;
using UnityEngine;

namespace Zenrovan.Control.Movement
{
    public class RigidbodyMovement : RigidbodyControl
    {
        [Tooltip("If we should translate in world or local space")]
        [SerializeField]
        private Space space;
        [SerializeField]
        [Tooltip("Position to apply the force")]
        private Transform forcePosition;
        [SerializeField]
        [Tooltip("When we should enable rotation")]
        private GroundedMode rotateWhenGrounded;
        [SerializeField]
        [Tooltip("The input that will take affect on the rigidbody")]
        private ControlInput[] controlInput;

        private Rigidbody rBody;
        /// <summary>
        /// Taken from this GameObject only; when there is none, Grounded counts as true.
        /// </summary>
        private IContactControl groundedControl;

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
            // Searches this object and its ancestors. A missing body only logs an error, and Move
            // would then fail.
            rBody = GetComponentInParent<Rigidbody>();
            groundedControl = GetComponent<IContactControl>();
            if (!rBody)
            {
                Debug.LogError("No rigidbody attached to " + name);
            }
        }

        private void FixedUpdate()
        {
            if (GroundedCheck())
            {
                Vector3 outputForce = Vector3.zero;
                for (int i = 0; i < controlInput.Length; i++)
                {
                    outputForce += controlInput[i].GetTranslatedInput(Input);
                }
                Move(outputForce);
            }
        }

        private bool GroundedCheck()
        {
            // rotateWhenGrounded gates the force here. GROUNDED needs contact, NOT_GROUNDED needs
            // none, and any other value always lets the force through.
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

        private void Move(Vector3 power)
        {
            if (space == Space.World)
            {
                rBody.AddForceAtPosition(power, forcePosition.position);
            }
            else
            {
                // TransformVector applies this transform's scale as well as its rotation, so a
                // scale of 2 doubles the force.
                power = transform.TransformVector(power);
                rBody.AddForceAtPosition(power, forcePosition.position);
            }
        }
    }
}
