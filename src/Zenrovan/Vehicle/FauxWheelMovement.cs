/*
 * Spins and steers a visual wheel, reading speed from a parent RigidbodyVehicleExtension and
 * throttle from a parent Motor. For rolling wheels, Update recomputes angularMovement through
 * UpdateSpeed and rotates about rollAxis. A wheel that is not gripping then loses 1/mass of its
 * spin. Drive wheels take their spin from the motor when a max speed is set and emit smoke while
 * the spring is grounded; other wheels match ground speed along steerDirection. UpdateDirection
 * takes an absolute angle from outside code and rotates by the difference from the last one.
 */
using UnityEngine;



namespace Zenrovan.Vehicle
{
	public class FauxWheelMovement : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("The spring that is connected to this wheel")]
		private FauxPhysics.RaycastSpring spring;


		[SerializeField]
		[Tooltip("If the wheel responds to drive or simply moves with the object ie. steering")]
		private bool driveWheel;

		[Tooltip("If this wheel will turn with the speed of the object")]
		[SerializeField]
		private bool rollingWheel;

		[SerializeField]
		[Tooltip("The diameter of the wheel")]
		private float diameter = 1f;

		[SerializeField]
		[Tooltip("The mass of the wheel, this affects its momentum")]
		private float mass = 5f;

		[Tooltip("Multiplies the steering input by this number, useful for reversing the movement, or damping it")]
		[SerializeField]
		private float steerInputMultiplier = 1f;

		[Tooltip("Particle system to use for the smoke effect")]
		[SerializeField]
		private ParticleSystem smokeEffect;

		[SerializeField]
		[Tooltip("The axis to spin the wheels around")]
		private Vector3 rollAxis = Vector3.right;

		[Tooltip("The axis to use for turning")]
		[SerializeField]
		private Vector3 turnAxis = Vector3.up;

		[SerializeField]
		[Tooltip("If we should use the rigidbody direction rather than our own")]
		private bool useRigidbodyTransformDirection = true;

		[Tooltip("The emission to set for any smoke particle listeners")]
		[SerializeField]
		private float smokeAmount = 10f;

		[SerializeField]
		[Tooltip("The multiplier to apply to sliding smoke from sliding")]
		private float slideSmokeMultiplier = 1f;

		[SerializeField]
		[Tooltip("The min amount of smoke to produce")]
		private float minSmokeEmission = 5f;

		private const float FULL_ROTATION = 360f;


		private Rigidbody rBody;

		private RigidbodyVehicleExtension speedMonitor;

		private Motor motorSimulator;

		private float angularMovement;

		private float circumference;

		private float steerAngle;

		/// <summary>
		/// Never reassigned, so speed is always measured along local forward.
		/// </summary>
		private Vector3 steerDirection = Vector3.forward;

		public bool Gripping { get; set; }


		private void Awake()
		{
			rBody = GetComponentInParent<Rigidbody>();
			speedMonitor = GetComponentInParent<RigidbodyVehicleExtension>();
			motorSimulator = GetComponentInParent<Motor>();

			circumference = diameter * Mathf.PI;

			if (smokeEffect)
			{
				smokeEffect.SetEmissionRate(0f);
			}

			if (driveWheel)
			{
				Gripping = true;
			}
		}

		private void Update()
		{
			if (rollingWheel)
			{
				UpdateSpeed(speedMonitor.Speed, speedMonitor.LocalVelocity);

				transform.Rotate(rollAxis, angularMovement * Time.deltaTime);

				if (!Gripping)
				{
					// Mass 5 removes a fifth of the spin each frame.
					angularMovement -= angularMovement / mass;
				}
			}
		}

		public void UpdateSpeed(float speed, Vector3 localVelocity)
		{
			if (driveWheel)

			{
				if (speedMonitor.MaxSpeed != 0f)
				{
					// TorquePoint 0.5, MaxSpeed 20 and diameter 1 give 10 / 3.14 × 360 ≈ 1146
					// degrees per second.
					angularMovement = (motorSimulator.TorquePoint * speedMonitor.MaxSpeed) / circumference * FULL_ROTATION;
				}
				else
				{
					angularMovement = Vector3.Project(localVelocity, steerDirection).magnitude / circumference * FULL_ROTATION;
				}

				if (spring.Grounded)
				{
					// TorquePoint 0.5, MaxSpeed 20, speed 10 and smokeAmount 10 give 10 × (5 - 1)
					// = 40; sideways speed 2 at multiplier 1 adds 2, so 42 beats minSmokeEmission.
					float smokeEmission = (smokeAmount * (motorSimulator.TorquePoint * (speedMonitor.MaxSpeed - speed) - 1f)) + Mathf.Abs(localVelocity.x) * slideSmokeMultiplier;

					if (smokeEmission > minSmokeEmission)
					{
						if (smokeEffect)
						{
							smokeEffect.SetEmissionRate(smokeEmission);
						}
					}
					else
					{
						DisableEffects();
					}
				}
				else
				{
					DisableEffects();
				}

			}
			else
			{
				angularMovement = Vector3.Project(localVelocity, steerDirection).magnitude / circumference * FULL_ROTATION;
			}

			// Local forward velocity of zero or less reverses the spin.
			angularMovement = localVelocity.z > 0f ? angularMovement : -angularMovement;
		}


		public void UpdateDirection(float angle)
		{
			angle *= steerInputMultiplier;

			// Rotation is incremental, so only the change from the last applied angle is turned.
			float delta = angle - steerAngle;

			if (useRigidbodyTransformDirection)
			{
				// Turning about the body's axis keeps steering aligned with the vehicle after the
				// wheel has rolled.
				transform.RotateAround(transform.position, rBody.transform.TransformDirection(turnAxis), delta);
			}
			else
			{
				transform.RotateAround(transform.position, transform.TransformDirection(turnAxis), delta);
			}
			steerAngle = angle;
		}

		private void DisableEffects()
		{
			if (smokeEffect)
			{
				smokeEffect.SetEmissionRate(0f);
			}
		}

	}
}
