/*
 * Turns one input axis into an absolute yaw for a rigidbody and pushes the body with a constant
 * world-space force plus sideways reaction and friction forces. It then drives slide sound, turn
 * animators and particle rates from the result. Each FixedUpdate runs Steer, then
 * SetForceMultiplier, then ApplyReactionForce, then the forward push, so the multiplier comes from
 * this step's angle before any force uses it. SteerAngle is the shared state that Steer writes and
 * the multiplier and effects read. Start must run before the first physics step so every effect
 * has cached its maximum emission.
 */
using UnityEngine;



namespace Zenrovan.Control.Arcade
{
	public class ArcadeSteering : RigidbodyControl
	{
		/// <summary>
		/// HIGH_SPEED is where speed particles reach full emission and the reaction force reaches
		/// fastReactionForce; CRUISE_SPEED is where CruiseValue saturates.
		/// </summary>
		private const float HIGH_SPEED = 50f;
		private const float CRUISE_SPEED = 10f;
		private const float REACTION_MULTIPLIER = 10f;
		private const float ANGLE_SPIN_MULTIPLIER = 35f;
		private const float ANGLE_SPIN_RETURN_MULTIPLIER = 20f;


		[Tooltip("Axis used for steering")]
		[SerializeField]
		private string axisName = "Horizontal";

		[Tooltip("The state of the object")]
		[SerializeField]
		private State state;

		[Tooltip("The power of our steering")]
		[SerializeField]
		private float spinSpeed = 0.1f;

		[SerializeField]
		[Tooltip("The mode to use for steering")]
		[Header("Steering")]
		private SteerMode steerMode;

		[SerializeField]
		[Tooltip("The max angle to steer at")]
		private float maxSteerAngle = 90f;

		[Tooltip("The constant force that is acting on the body")]
		[Header("Forces")]
		[SerializeField]
		private Vector3 forwardForce = new Vector3(0f, 0f, 10f);

		[SerializeField]
		[Tooltip("The drag applied at full steer")]
		private float frictionForce = 1;

		[SerializeField]
		[Tooltip("Animators interested in the turn angle")]
		private Animator[] turnAnimators;
		[Tooltip("Animators interested in the slide value")]

		[Header("Sound")]
		[SerializeField]
		private AudioSource slideSound;

		[Tooltip("The angle offset of the reaction force from the forward direction")]
		[Header("Reaction Force")]
		[SerializeField]
		private float reactionAngle = 90f;

		[SerializeField]
		[Tooltip("The max reaction force when facing 90 deg from velocity")]
		private float slowReactionForce = 10f;

		[SerializeField]
		[Tooltip("The max reaction force when facing 90 deg from velocity")]
		private float fastReactionForce = 40f;

		[Tooltip("Particles that react to the speed of the object")]
		[Header("Effects")]
		[SerializeField]
		private ParticleEffectMultiplier[] speedEffects;

		[Tooltip("All of the effects to emit with sliding left")]
		[SerializeField]
		private ParticleEffectMultiplier[] leftSlideEffects;

		[SerializeField]
		[Tooltip("All of the effects to emit with sliding right")]
		private ParticleEffectMultiplier[] rightSlideEffects;

		[SerializeField]
		[Tooltip("Context with stored race position")]
		[Header("Race")]
		private Context.ContextManager raceContext;

		[SerializeField]
		[Tooltip("The context key with the race position")]
		private string lastCheckpointKey;

		[SerializeField]
		[Tooltip("Key to set in turn animators")]
		[Header("Animation")]
		private string turnAnimationKey = "Turn";

		private float reactionForce;
		/// <summary>
		/// Starts at zero; SetForceMultiplier sets it to 1 on every step not at full lock, and it
		/// scales the forward, reaction and friction forces.
		/// </summary>
		private float forceMultiplier;

		private int turnHash;

		public float SteerAngle { get; private set; }

		public Vector3 Reaction { get; private set; }

		public Vector3 Friction { get; private set; }

		public float SlideValue { get; private set; }

		public float CruiseValue { get; private set; }

		public SteerMode SteeringMode
		{
			get
			{
				return steerMode;
			}
			set
			{
				steerMode = value;
			}
		}

		public enum State
		{
			STOP,
			GO
		}

		public enum SteerMode
		{
			FORCE,
			ANGLE,
			LERP_ANGLE
		}

		private void Start()
		{
			// Local Euler yaw lies in 0 to 360, so a starting yaw of 270 is clamped to
			// maxSteerAngle on the first Steer.
			SteerAngle = transform.localEulerAngles.y;

			turnHash = Animator.StringToHash(turnAnimationKey);

			for (int i = 0; i < leftSlideEffects.Length; i++)
			{
				leftSlideEffects[i].Initialize();
			}

			for (int i = 0; i < rightSlideEffects.Length; i++)
			{
				rightSlideEffects[i].Initialize();
			}

			for (int i = 0; i < speedEffects.Length; i++)
			{
				speedEffects[i].Initialize();
			}
		}

		private void FixedUpdate()
		{
			Steer();
			SetForceMultiplier();
			ApplyReactionForce();

			Rigidbody.AddForce((forwardForce) * forceMultiplier);

			// At speed 5 this gives 0.5; from speed 10 up it stays 1.
			CruiseValue = Mathf.Clamp01(Rigidbody.velocity.magnitude / CRUISE_SPEED);

			// Moving 45 degrees off the nose with maxSteerAngle 90 gives 0.5.
			SlideValue = Mathf.Clamp01(Vector3.Angle(transform.forward, Rigidbody.velocity) / maxSteerAngle);

			slideSound.volume = SlideValue * CruiseValue;


			for (int i = 0; i < turnAnimators.Length; i++)
			{
				turnAnimators[i].SetFloat(turnHash, SlideValue * (SteerAngle / maxSteerAngle));
			}

			for (int i = 0; i < speedEffects.Length; i++)
			{
				speedEffects[i].system.SetEmissionRate(Mathf.Clamp01(Rigidbody.velocity.magnitude / HIGH_SPEED) * speedEffects[i].maxEmission);
			}


			// SteerAngle is in degrees, so any positive angle of one degree or more gives full
			// left emission; negative angles feed the right effects below.
			float amount = Mathf.Clamp01(SteerAngle);

			for (int i = 0; i < leftSlideEffects.Length; i++)
			{
				leftSlideEffects[i].system.SetEmissionRate(amount * SlideValue * CruiseValue * leftSlideEffects[i].maxEmission);
			}

			amount = Mathf.Clamp01(-SteerAngle);

			for (int i = 0; i < rightSlideEffects.Length; i++)
			{
				rightSlideEffects[i].system.SetEmissionRate(amount * SlideValue * CruiseValue * rightSlideEffects[i].maxEmission);
			}
		}

		private void OnDrawGizmos()
		{
			if (debug)
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(transform.position, transform.position + Friction);

				Gizmos.color = Color.red;
				Gizmos.DrawLine(transform.position, transform.position + Reaction);
			}
		}

		/// <summary>
		/// Casts without a range check; 0, 1 and 2 follow the enum order, and any other value falls
		/// into the final else of Steer like LERP_ANGLE.
		/// </summary>
		public void SetMode(int mode)
		{
			steerMode = (SteerMode)mode;
		}

		public void SetState(int state)
		{
			this.state = (State)state;
		}

		public void ReturnToLastCheckpoint()
		{
			state = State.STOP;
			SteerAngle = maxSteerAngle;
			Rigidbody.velocity = Vector3.zero;

			// raceContext.Context must be a Transform or the cast throws; velocity is zeroed above
			// so the body arrives at rest.
			Rigidbody.MovePosition(((Transform)raceContext.Context).position);

		}

		private void Steer()
		{
			float input = Input.GetAxis(axisName);

			if (state == State.STOP && input != 0f)
			{
				state = State.GO;
			}
			else if (state == State.STOP)
			{
				// Mathf.Sign returns 1 for zero, so while stopped with no input the steering runs
				// as full positive input.
				input = Mathf.Sign(input);
			}

			if (steerMode == SteerMode.FORCE)
			{
				// Adds to the angle rather than setting it; with spinSpeed 0.1 and a 0.02 step,
				// full input adds 5 degrees per step.
				SteerAngle += input * spinSpeed / Time.deltaTime;
			}
			else if (steerMode == SteerMode.ANGLE)
			{
				SteerAngle = input * maxSteerAngle;
			}
			else
			{
				// Lerp fraction per step: with spinSpeed 0.1 and a 0.02 step, 0.07 while steering
				// and 0.04 while returning to centre.
				float delta = input != 0f ? Time.deltaTime * spinSpeed * ANGLE_SPIN_MULTIPLIER : Time.deltaTime * spinSpeed * ANGLE_SPIN_RETURN_MULTIPLIER;

				SteerAngle = Mathf.Lerp(SteerAngle, input * maxSteerAngle, delta);

				// Snapping within one degree lets the exact full-lock test in SetForceMultiplier
				// fire, since a lerp alone only approaches the limit.
				if (maxSteerAngle - Mathf.Abs(SteerAngle) < 1f)
				{
					SteerAngle = Mathf.Sign(SteerAngle) * maxSteerAngle;
				}


			}

			SteerAngle = Mathf.Clamp(SteerAngle, -maxSteerAngle, maxSteerAngle);

			// SteerAngle is an absolute heading about the current up axis, not a turn rate, so the
			// body's yaw stays within ±maxSteerAngle.
			Rigidbody.MoveRotation(Quaternion.AngleAxis(SteerAngle, transform.up));

		}

		private void ApplyReactionForce()
		{
			Vector3 reactionDir = Vector2.zero;

			// 0 when moving straight forward or backward, 1 when moving sideways; a 45 degree
			// angle gives (90 - 45) / 90 = 0.5.
			float momentumAngle = (90f - Mathf.Abs(90f - Vector3.Angle(Rigidbody.velocity, transform.forward))) / 90f;

			float angleDir = Rigidbody.velocity.SignedAngle(transform.forward) > 0 ? 1 : -1;

			reactionDir = Quaternion.AngleAxis(reactionAngle * angleDir, transform.up) * -transform.forward;

			// Linear in speed and unclamped: with the defaults, speed 25 gives 10 × (0.5 × 30 +
			// 10) = 250, and above HIGH_SPEED it keeps growing.
			reactionForce = REACTION_MULTIPLIER * ((Rigidbody.velocity.magnitude / HIGH_SPEED) * (fastReactionForce - slowReactionForce) + slowReactionForce);

			Reaction = reactionDir * -reactionForce * Mathf.Abs(momentumAngle);

			Friction = -Rigidbody.velocity * frictionForce * momentumAngle;

			Rigidbody.AddForce(forceMultiplier * (Reaction + Friction));
		}

		private void ClampRotation()
		{
			float clampValue = Rigidbody.rotation.y;

			clampValue = Mathf.Clamp(clampValue, -maxSteerAngle, maxSteerAngle);
		}

		private void SetForceMultiplier()
		{
			// Exact equality relies on the clamp in Steer; held at full lock the multiplier falls
			// by the step time each step, reaching 0 after about one second, and any other angle
			// restores 1 at once.
			if (SteerAngle == maxSteerAngle || SteerAngle == -maxSteerAngle)
			{
				forceMultiplier -= Time.deltaTime;

				forceMultiplier = Mathf.Clamp01(forceMultiplier);
			}
			else
			{
				forceMultiplier = 1f;
			}
		}

		[System.Serializable]
		public class ParticleEffectMultiplier
		{
			public ParticleSystem system;

			[HideInInspector]
			public float maxEmission;

			public void Initialize()
			{
				maxEmission = system.emission.rateOverTime.constantMax;
			}
		}
	}
}
