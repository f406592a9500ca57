/*
 * Every frame, turns three sets of RaycastSprings into three flags and broadcasts each flag
 * through its UnityBoolEvent, whether or not it changed. Control needs every control spring
 * grounded, while drive and grounded each need only one spring of their set.
 */
using UnityEngine;
using Zenrovan.FauxPhysics;
namespace Zenrovan.Vehicle
{
    public class GroundedControl : MonoBehaviour 
    {
        [SerializeField][Header("Springs")][Tooltip("The springs that dictate if the object has control or not")]
        RaycastSpring[] 
            controlSprings;
        [SerializeField][Tooltip("The springs that dictate if this object can move")]
        RaycastSpring[] 
            driveSprings;        
        [SerializeField][Tooltip("The springs that dictate if the object is grounded")]
        RaycastSpring[] 
            groundedSprings;
        [SerializeField][Header("Listeners")][Tooltip("The methods to invoke when we are in control")]
        UnityBoolEvent OnControl;
        [SerializeField][Tooltip("The methods to invoke when we can drive")]
        UnityBoolEvent OnDrive;
        [SerializeField][Tooltip("The methods to invoke when we are grounded")]
        UnityBoolEvent OnGrounded;

        public bool ControlGrounded { get; private set; }
        public bool DriveGrounded { get; private set; }
        public bool Grounded { get; private set; }

        void Update()
        {
            SetControlGrounded();

            SetDriveGrounded();

            SetGrounded();

            // The events fire only after all three properties are set, so a listener on any event
            // reads this frame's values for the other two.
            OnControl.Invoke(ControlGrounded);

            OnDrive.Invoke(DriveGrounded);

            OnGrounded.Invoke(Grounded);
        }

        /// <summary>
        /// With an empty controlSprings array the loop never runs and the result is true.
        /// </summary>
        void SetControlGrounded()
        {
            for (int i = 0; i < controlSprings.Length; i++)
            {
                if (!controlSprings[i].Grounded)
                {
                    ControlGrounded = false;
                    return;
                }
            }

            ControlGrounded = true;
        }

        /// <summary>
        /// This stops at the first grounded spring. An empty driveSprings array gives false, and an
        /// empty groundedSprings array does the same in SetGrounded.
        /// </summary>
        void SetDriveGrounded()
        {
            for (int i = 0; i < driveSprings.Length; i++)
            {
                if (driveSprings[i].Grounded)
                {
                    DriveGrounded = true;
                    return;
                }
            }

            DriveGrounded = false;
        }

        void SetGrounded()
        {
            for (int i = 0; i < groundedSprings.Length; i++)
            {
                if (groundedSprings[i].Grounded)
                {
                    Grounded = true;
                    return;
                }
            }

            Grounded = false;
        }
    }
}
