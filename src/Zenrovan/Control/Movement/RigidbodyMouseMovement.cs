/*
 * Pushes the rigidbody in its local X/Y plane from two sources: pointer drags made while Fire1 is
 * held, and two button axes. Each physics step it measures the pointer movement since the previous
 * step and applies it if Fire1 was held then. It adds axis input after that, and only then records
 * the hold state and pointer position for the next step.
 */
using UnityEngine;

namespace Zenrovan.Control.Movement
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyMouseMovement : RigidbodyControl
    {
        private Rigidbody rBody;
        private Vector3 lastMousePosition;
        private Vector3 deltaMousePosition;
        private bool clickHolding;

        [Header("Mouse")]
        [SerializeField]
        [Tooltip("If we should rotate when the Fire1 button is held down")]
        private bool mouseMovementEnabled = true;
        [SerializeField]
        [Tooltip("If we should invert x movement in the opposite direction")]
        private bool invertX = true;
        [SerializeField]
        [Tooltip("If we should invert y movement in the opposite direction")]
        private bool invertY = true;
        [SerializeField]
        [Tooltip("The sensitivity of the control")]
        private float mouseSensitivity = 1f;
        [Header("Buttons")]
        [SerializeField]
        [Tooltip("The x axis movement input")]
        private string xMovementAxis = "Horizontal";
        [SerializeField]
        [Tooltip("The y axis movement input")]
        private string yMovementAxis = "Vertical";
        [SerializeField]
        [Tooltip("The sensitivity for the buttons")]
        private float buttonSensitivity = 1f;

        protected override void Awake()
        {
            base.Awake();
            rBody = GetComponent<Rigidbody>();
        }

        void OnEnable()
        {
            // Seeds the last position so the first delta after enabling is not the pointer's whole
            // screen position.
            lastMousePosition = Input.mousePosition;
        }

        private void FixedUpdate()
        {
            deltaMousePosition = Input.mousePosition - lastMousePosition;
            // clickHolding still holds the previous step's value, so the step in which Fire1 is
            // first pressed applies no pointer movement.
            if (mouseMovementEnabled && clickHolding)
            {
                Move(deltaMousePosition * mouseSensitivity);
            }

            if (Input.GetButton(xMovementAxis) || Input.GetButton(yMovementAxis))
            {
                // Axis values are used as X and Y, and Z stays zero.
                Move(new Vector3(Input.GetAxis(xMovementAxis) * buttonSensitivity, Input.GetAxis(yMovementAxis) * buttonSensitivity));
            }
            if (Input.GetButton("Fire1"))
            {
                clickHolding = true;
            }
            else
            {
                clickHolding = false;
            }
            lastMousePosition = Input.mousePosition;

        }

        private void AddTorque(Vector3 power)
        {
            rBody.AddRelativeTorque(power * mouseSensitivity);
        }

        private void Move(Vector3 movement)
        {
            // Example: a delta of (4, -2) with sensitivity 1 and both inversions on becomes (-4,
            // 2).
            float x = invertX ? -movement.x : movement.x;
            float y = invertY ? -movement.y : movement.y;
            // The two-argument constructor sets Z to zero, so any Z input is dropped before the
            // force is applied in the body's local space.
            movement = new Vector3(x, y);
            rBody.AddRelativeForce(movement);
        }
    }
}
