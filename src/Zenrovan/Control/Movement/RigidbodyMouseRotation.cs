/*
 * Turns the rigidbody with relative torque from two sources: pointer drags made while Fire1 is
 * held, and three button axes. It follows the same per-step order as the movement variant: pointer
 * delta first, applied if Fire1was held on the previous step, then button axes, then the new hold
 * state and pointer position. Rotate inverts X and Y and can swap them, so with the defaults
 * horizontal pointer motion turns the body about its local Y axis.
 */
using UnityEngine;

namespace Zenrovan.Control.Movement
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyMouseRotation : RigidbodyControl
    {
        private Rigidbody rBody;
        private Vector3 lastMousePosition;
        private Vector3 deltaMousePosition;
        private bool clickHolding;

        [Header("Mouse")]
        [SerializeField]
        [Tooltip("If we should rotate when the Fire1 button is held down")]
        private bool mouseRotatiionEnabled = true;
        [SerializeField]
        [Tooltip("If we should invert x movement in the opposite direction")]
        private bool invertX = true;
        [SerializeField]
        [Tooltip("If we should invert y movement in the opposite direction")]
        private bool invertY = true;
        [SerializeField]
        [Tooltip("If we should flip the x and y axis")]
        private bool swapXY = true;
        [SerializeField]
        [Tooltip("The sensitivity of the control")]
        private float mouseSensitivity = 1f;
        [Header("Buttons")]
        [SerializeField]
        [Tooltip("The x axis rotation input")]
        private string xRotationAxis = "Horizontal";
        [SerializeField]
        [Tooltip("The y axis rotation input")]
        private string yRotationAxis = "Vertical";
        [SerializeField]
        [Tooltip("The z axis rotation input")]
        private string zRotationAxis = "Roll";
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
            lastMousePosition = Input.mousePosition;
        }

        private void FixedUpdate()
        {
            deltaMousePosition = Input.mousePosition - lastMousePosition;
            // clickHolding comes from the previous step, so the press step itself adds no torque.
            if (mouseRotatiionEnabled && clickHolding)
            {
                Rotate(deltaMousePosition * mouseSensitivity);
            }

            if (Input.GetButton(xRotationAxis) || Input.GetButton(yRotationAxis) || Input.GetButton(zRotationAxis))
            {
                // The axes are negated here and inverted again in Rotate. With the defaults, a
                // Horizontal value of 1 becomes -1, then 1, and after the swap it ends up as +1
                // torque about Y.
                Rotate(new Vector3(-Input.GetAxis(xRotationAxis) * buttonSensitivity, -Input.GetAxis(yRotationAxis) * buttonSensitivity, -Input.GetAxis(zRotationAxis) * buttonSensitivity));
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

        private void Rotate(Vector3 rotation)
        {
            float x = invertX ? -rotation.x : rotation.x;
            float y = invertY ? -rotation.y : rotation.y;
            // Example with the defaults: a pointer delta of (10, 0) inverts to (-10, 0) and swaps
            // to (0, -10, 0), giving torque about local Y.
            rotation = swapXY ? new Vector3(y, x, rotation.z) : new Vector3(x, y, rotation.z);


            // Z is never inverted or swapped, so the Roll axis reaches the torque exactly as it
            // was negated above.
            rBody.AddRelativeTorque(rotation);
        }
    }
}
