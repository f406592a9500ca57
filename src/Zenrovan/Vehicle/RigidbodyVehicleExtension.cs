using UnityEngine;
namespace Zenrovan.Vehicle
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyVehicleExtension : RigidbodyExtension 
    {
        public float SpeedRatio { get; protected set; }
        public float MaxSpeed { get; set; }
        public bool Grounded { get; private set; }
        public bool GroundedAll { get; private set; }

        WheelCollider[] wheels;

        protected override void Awake()
        {
            base.Awake();

            wheels = GetComponentsInChildren<WheelCollider>();
        }

        protected override void  FixedUpdate()
        {
            base.FixedUpdate();

            // If we have a max speed set, calculate the ratio of speed to max speed and store it
            if (MaxSpeed != 0f && CanMove)
            {
                // With MaxSpeed 20 and forward speed -10, the ratio is 0.5; a zero MaxSpeed or no
                // movement gives 0 and avoids dividing by zero.
                SpeedRatio = Mathf.Abs(ForwardSpeed) / MaxSpeed;
            }
            else
            {
                SpeedRatio = 0f;
            }
            
            CheckGrounded();
        }

        void CheckGrounded()
        {
            int grounded = 0;
            for (int i = 0; i < wheels.Length; i++)
            {
                if (wheels[i].isGrounded)
                {
                    grounded += 1;
                }
            }

            // If they are all grounded, then return true
            GroundedAll = (grounded == wheels.Length);
            Grounded = grounded > 0;
        }
    }
}
