using UnityEngine;

namespace Zenrovan.Vehicle
{
    [RequireComponent(typeof(Motor))]
    [RequireComponent(typeof(Gearbox))]
    public class VehicleController : RigidbodyVehicleExtension, IDriverControllable 
    {  
        const float SECONDS_PER_MINUTE = 60f; // Time (in seconds) per minite (o.O)
        const float MIN_DIRECTIONAL_SPEED = .5f; // Minimum speed to consider the vehicle stationary

        [SerializeField][Tooltip("If we should animate based on input")]
            [Header("Animation")]
        bool animate;
        [Header("Wheels")]
        [SerializeField][Tooltip("The wheels that provide drive")]
        WheelCollider[] driveWheels;
        [SerializeField]
        [Tooltip("The wheels that provide the steering")]
        WheelCollider[] steerWheels;
        [SerializeField]
        [Tooltip("The angle, in degrees, the steer wheels turn to at full input")]
        float maxSteerAngle = 30f;
        [Tooltip("The wheels that will be used for braking")]
        [SerializeField] BrakeWheel[] brakingWheels;
        [Tooltip("The wheels that will be used for hand-braking")]
        [SerializeField] BrakeWheel[] handbrakeWheels;

        int accelerateAnimationHash;
        [Tooltip("The key to animator to set the animation float")]
        [SerializeField] string accelerationKey = "Acceleration";

        Gearbox gearbox;
        Motor motor;
        Animator animator;
        
        [Range(0f, 1f)][SerializeField]
            [Tooltip("The input to put through the gearbox when it is changing gear")]
            [Header("Motor")]
        float rollingTorqueMultiplier = .1f;

        public float TorquePoint { get; private set; }
        public float DriveWheelSpeed { get; private set; }

        #region Initilisation 

        protected override void Awake()
        {
            base.Awake();

            // Fetch the gearbox
            gearbox = GetComponent<Gearbox>();
            motor = GetComponent<Motor>();

            if (animate)
            {
                // Set our animation key hashes up
                animator = GetComponent<Animator>();
                accelerateAnimationHash = Animator.StringToHash(accelerationKey);

                if (!animator)
                {
                    Debug.LogError(name + " has animate checked but no animator component attached");
                }
            }
        }

        #endregion

        /// <summary>
        /// Above -0.5 forward speed with input of zero or more, it drives forward. Moving forward
        /// faster than 0.5 with negative input, or backward faster than 0.5 with positive input, it
        /// brakes. Otherwise negative input drives in reverse.
        /// </summary>
        public void AutoInput(float input)
        {
            if (input >= 0f)
            {
                if (LocalVelocity.z > -MIN_DIRECTIONAL_SPEED)
                {
                    Brake(0f);
                    Accelerate(input);
                    return;
                }
            }

            if(input < 0f)
            {
                if (LocalVelocity.z > MIN_DIRECTIONAL_SPEED)
                {
                    Brake(input);
                    Accelerate(0f);
                    return;
                }
            }

            if(input > 0f)
            {
                if (LocalVelocity.z < -MIN_DIRECTIONAL_SPEED)
                {
                    Brake(input);
                    Accelerate(0f);
                    return;
                }
            }

            if(input <= 0f)
            {
                if (LocalVelocity.z < MIN_DIRECTIONAL_SPEED)
                {
                    Brake(0f);
                    Accelerate(input);
                    return;
                }
            }

            Debug.LogError("Input not used " + input + " " + LocalVelocity.z);
        }

        /// <summary>
        /// Applies positive power to the <see cref="driveWheels"/>
        /// according to the <see cref="Gearbox.CurrentGear"/> and
        /// the <see cref="motor"/>.
        /// </summary>
        /// <param name="input">How hard to apply, 0-1.</param>
        public void Accelerate(float input)
        {
            float power = 0f;

            // Set the current torque point using the drivewheels rpm
            CalculateTorquePoint();

            // Check to see if we should change gear
            gearbox.CheckToChangeGear(TorquePoint, input);

            // If we arn't at the top speed
            if (DriveWheelSpeed < MaxSpeed)
            {
                // Get the torque to apply based on drive point along the 
                // acceleration curve and input
                power = motor.CalculatePower(input, TorquePoint);
                power = gearbox.GetAppliedPower(power, input, rollingTorqueMultiplier);
                // The total power is split evenly across the drive wheels.
                power /= driveWheels.Length;
            }

            // Loop through the drive wheels and put the power into them
            for (int i = 0; i < driveWheels.Length; i++)
            {
                driveWheels[i].motorTorque = power;
            }

            if (animate && animator != null)
            {
                animator.SetFloat(accelerateAnimationHash, input);
            }
        }

        /// <summary>
        /// Applies the break to each <see cref="BrakeWheel"/>
        /// in <see cref="brakingWheels"/>.
        /// </summary>
        /// <param name="input">How hard to apply, 0-1. Negative
        /// values are applied by their magnitude.</param>
        public void Brake(float input)
        {
            for (int i = 0; i < brakingWheels.Length; i++)
            {
                brakingWheels[i].Apply(input);
            }
        }

        /// <summary>
        /// Applies the break to each <see cref="BrakeWheel"/>
        /// in <see cref="handbrakeWheels"/>.
        /// </summary>
        /// <param name="input">How hard to apply, 0-1.</param>
        public void Handbrake(float input)
        {
            for (int i = 0; i < handbrakeWheels.Length; i++)
            {
                handbrakeWheels[i].Apply(input);
            }
        }

        /// <summary>
        /// Rotates each of the <see cref="steerWheels"/>
        /// by the input times <see cref="maxSteerAngle"/>.
        /// </summary>
        /// <param name="input">(-1 - 1) The direction and rate to steer.</param>
        public void Steer(float input)
        {
            for (int i = 0; i < steerWheels.Length; i++)
            {
                steerWheels[i].steerAngle = input * maxSteerAngle;
            }
        }

        /// <summary>
        /// Sets the <see cref="TorquePoint"/> between 0-1
        /// based on the <see cref="driveWheels"/> with
        /// the highest RPM.
        /// </summary>
        void CalculateTorquePoint()
		{	
            // Get the wheel with the highest RPM
		    WheelCollider fastest = driveWheels[0];
            for (int i = 1; i < driveWheels.Length; i++)
            {
                if (driveWheels[i].rpm > fastest.rpm)
                    fastest = driveWheels[i];
            }
			
            // 2 * PI * radius = distance covered per rotation
            float groundSpeedMetres = 2f * Mathf.PI * fastest.radius;
			
            // Convert wheel RPM to ground speed. (rpm/sec)
            DriveWheelSpeed = Mathf.Abs(groundSpeedMetres * fastest.rpm / SECONDS_PER_MINUTE);
            
            // Keep the torque point between 0-1
            if (MaxSpeed != 0f)
            {
                TorquePoint = Mathf.Clamp01(DriveWheelSpeed / MaxSpeed);
            }
            else
            {
                TorquePoint = 0f;
            }
		}

        /// <summary>
        /// Holds a <see cref="WheelCollider"/> for braking
        /// and a value for how much power to apply.
        /// </summary>
        [System.Serializable]
        class BrakeWheel
        {
            [SerializeField][Tooltip("The wheel collider for the brake")]
            WheelCollider wheelCollider;
            [SerializeField][Tooltip("The amount of power to apply under braking")]
            float power = 1000f;

            /// <summary>
            /// Sets the <see cref="WheelCollider.brakeTorque"/>.
            /// </summary>
            /// <param name="input">How much power to apply, this value
            /// gets multiplied by <see cref="power"/>.</param>
            public void Apply(float input)
            {
                // Abs lets negative reverse input brake with its magnitude.
                wheelCollider.brakeTorque = Mathf.Abs(input * power);
            }
        }
    }
}
