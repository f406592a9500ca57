/*
 * Applies arcade driving forces to a vehicle rigidbody: Accelerate pushes at accelerationPoint
 * with power shaped by the Gearbox, Brake and ContextBrake slow or reverse, and Turn adds yaw
 * torque and removes sideways slip. Each FixedUpdate runs the base step, raises drag with speed
 * and updates SpeedSlipRatio from the last Accelerate input. When grounded, it then caps speed at
 * a nonzero MaxSpeed. Awake must run first to cache the Rigidbody, Gearbox and base drag.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Zenrovan.Vehicle
{
	public class ArcadeVehicleController : RigidbodyVehicleExtension
	{
		[Tooltip("The point of the object that we apply the acceleration to, place slighty below and forward of the center of the object")]
		[SerializeField]
		private Transform accelerationPoint;

		[SerializeField]
		[Tooltip("How much drag is applied with speed")]
		[Header("Acceleration/Braking")]
		private float dragCoefficient = 1f;

		[SerializeField]
		[Tooltip("Used to simulate grip")]
		private float accelerationSlip = 1f;

		[Tooltip("The power to apply when braking")]
		[SerializeField]
		private float brakePower = 100f;

		[Tooltip("The torque applied by the steer angle to rotate the object at low speed")]
		[SerializeField]
		[Header("Steering")]
		private float lowSpeedSteering = 2f;

		[SerializeField]
		[Tooltip("The torgue applied by the steer angle to rotate the object at high speed")]
		private float highSpeedSteering = 0.5f;

		[Tooltip("The resistance to apply when rotating the object")]
		[SerializeField]
		private float steerStiffness = 0.25f;

		[Tooltip("The amount of slip that the object has when turning, WARNING: Setting too high will cause judder in collisions")]
		[SerializeField]
		private float steerGrip = 0.1f;

		[Tooltip("The speed that constitutes as high speed (used for steer angle)")]
		[SerializeField]
		private float highSpeed = 100f;

		private Vector3 counterSteerTorque;

		private float power;

		private float defaultDrag;

		private Gearbox gearbox;

		public Vector3 AccelerationDirection { get; private set; }

		public float Steering { get; private set; }

		public float SpeedSlipRatio { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			rBody = GetComponent<Rigidbody>();
			gearbox = GetComponent<Gearbox>();
			// Cached once so CalculateVariables rebuilds drag from the base value instead of
			// compounding it.
			defaultDrag = rBody.drag;

			AccelerationDirection = accelerationPoint.forward;
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			CalculateVariables();

			// A MaxSpeed of 0 means no cap.
			if (Grounded && Speed > MaxSpeed && MaxSpeed != 0f)
			{
				rBody.velocity = rBody.velocity.normalized * MaxSpeed;
			}
		}

		/// <summary>
		/// The raw input is kept for the slip ratio before the gearbox reshapes it; its sign keeps
		/// the direction.
		/// </summary>
		public void Accelerate(float power)
		{
			this.power = power;

			power = Mathf.Sign(power) * gearbox.GetAppliedPower(power, 1f, 0);


			if (CanMove)
			{
				rBody.AddForceAtPosition(accelerationPoint.forward * power * Time.deltaTime, accelerationPoint.position);
			}
		}

		/// <summary>
		/// With forward motion, braking slows; from a stand or with reverse motion, the same input
		/// drives backwards harder.
		/// </summary>
		public void ContextBrake(float input)
		{
			if (ForwardSpeed > 0 && input > 0f)
			{
				Brake(input);
			}
			else if (ForwardSpeed <= 0f && input > 0f)
			{
				Accelerate(-Mathf.Abs(input));
			}
		}

		public void Brake(float input)
		{
			if (input != 0f && Grounded)
			{
				input = Mathf.Abs(input);

				// Braking fades near standstill: speed 2.5 gives 0.5, and 5 or more gives full
				// power.
				float brakeAccuracy = Mathf.Clamp(Speed, -5f, 5) / 5;

				rBody.AddForceAtPosition(brakeAccuracy * brakePower * input * -rBody.velocity.normalized * Time.deltaTime, accelerationPoint.position);
			}

		}

		public void Turn(float turnInput)
		{
			if (CanRotate)
			{
				// Interpolates from lowSpeedSteering at rest to highSpeedSteering at highSpeed; at
				// speed 50 with the defaults, 1.5 × 0.5 + 0.5 = 1.25.
				float torqueAmount = ((lowSpeedSteering - highSpeedSteering) * (1f - Mathf.Clamp01(Speed / highSpeed))) + highSpeedSteering;

				// Reverses the turn direction while moving backwards.
				float sign = Mathf.Sign(ForwardSpeed);

				counterSteerTorque = LocalAngularVelocity.y * steerStiffness * Vector3.up;

				// Torque also scales with Speed / highSpeed, so it is zero at rest; VelocityChange
				// ignores mass, and the counter term damps existing yaw.
				rBody.AddRelativeTorque(sign * turnInput * (Speed / highSpeed) * torqueAmount * Time.deltaTime * Vector3.up - counterSteerTorque, ForceMode.VelocityChange);

				Vector3 grip = Vector3.Project(LocalVelocity, Vector3.right);

				// The force is divided by the step time, so its velocity change per step is the
				// sideways velocity × steerGrip / mass, whatever the step length.
				rBody.AddRelativeForce(-grip * steerGrip / Time.deltaTime);
			}
		}


		private void CalculateVariables()
		{
			// Speed 10 with dragCoefficient 1 and base drag 0.05 sets drag 10.05.
			rBody.drag = (Speed * dragCoefficient) + defaultDrag;

			// Uses the raw power stored by Accelerate; power 0.5, slip 1 and speed 1 give 0.5, and
			// any speed of 2 or more at that power saturates it.
			SpeedSlipRatio = CanMove ? Mathf.Clamp01(power * accelerationSlip * Speed) : 0f;
		}
	}
}
