/*
 * Layers looping engine sounds whose volume and pitch follow the Motor's TorquePoint and the
 * throttle axis. Each RPMAudio owns an AudioSource added to audioObject at Start. Each Update
 * clamps the axis to 0 to 1 and passes it, TorquePoint and the Playing flag to every layer. Start
 * must run first because SetLevels uses the source that Initialize creates. Clearing Playing stops
 * every layer on the next update.
 */
using UnityEngine;
using Zenrovan.Audio;
using UnityEngine.UI;



namespace Zenrovan.Vehicle
{

	[RequireComponent(typeof(Motor))]
	public class EngineAudio : MonoBehaviour
	{
		[Tooltip("The axis to take acceleration input from")]
		[SerializeField]

		private string accelerationAxis = "Vertical";

		[SerializeField]
		[Tooltip("The audios that will play at certain rpms")]
		private RPMAudio[] rpmAudios;


		[SerializeField]
		[Tooltip("The object to add the audio to, uses this one by default")]
		private GameObject audioObject;

		private Motor motor;

		public bool Playing { get; set; }

		private float input;

		void Start()
		{
			motor = GetComponent<Motor>();

			if (!audioObject)
			{
				audioObject = gameObject;
			}

			for (int i = 0; i < rpmAudios.Length; i++)
			{
				rpmAudios[i].Initialize(audioObject);
			}

			Playing = true;
		}

		private void Update()
		{
			UpdateAudio();
		}

		public void UpdateAudio()
		{
			// Reverse input is clamped to 0, so it counts as no throttle.
			input = Mathf.Clamp(Input.GetAxis(accelerationAxis), 0f, 1f);

			for (int i = 0; i < rpmAudios.Length; i++)
			{
				rpmAudios[i].SetLevels(input, motor.TorquePoint, Playing);
			}
		}

		[System.Serializable]
		public class RPMAudio
		{
			[SerializeField]
			[Tooltip("For inspector display only")]
			private string name = "RPM Level";

			private AudioSource audio;

			[Tooltip("The clip to play at the desired level")]
			public AudioClip clip;

			[Tooltip("The setting to apply to the source")]
			public AudioSetting setting;

			[Tooltip("If this audio should play")]
			[Header("Audio")]
			public bool active = true;

			[Tooltip("The input at which we play this audio in full")]
			[Header("Play Conditions")]
			public float desiredInput = 1f;

			[Tooltip("The level at which the audio plays in full")]
			[Range(0f, 1f)]
			public float rpm = 0.8f;

			[Range(0.01f, 1)]
			[Tooltip("The range from the min we fade the audio in")]
			[Header("Fade - These are additive/negative not absoulte values")]
			public float fadeLower = 0.25f;

			[Range(0.01f, 1)]
			[Tooltip("The range from the max we fade the audio in")]
			public float fadeUpper = 0.25f;

			[Range(0f, 2f)]
			[Tooltip("The min pitch to use")]
			[Header("Pitch")]
			public float minPitch = 0.8f;

			[Range(0f, 2f)]
			[Tooltip("The min pitch to use")]
			public float maxPitch = 1.2f;

			private float volume;

			private float pitch;

			private float matchedInput;

			private float rpmRange;

			private float fadeInPoint;

			private float fadeOutPoint;

			public void Initialize(GameObject go)
			{
				audio = go.AddComponent<AudioSource>();
				
				setting.Apply(audio, clip);

				// With the defaults rpm 0.8 and both fades 0.25, the points are 0.55 and 1.05
				// clamped to 1, giving rpmRange 0.45.
				fadeInPoint = Mathf.Clamp01(rpm - fadeLower);
				fadeOutPoint = Mathf.Clamp01(rpm + fadeUpper);

				rpmRange = fadeOutPoint - fadeInPoint;

				audio.Play();

				if (string.IsNullOrEmpty(name))
				{
					Debug.Log("Motor audio naming helps with editing!");
				}
			}


			public void SetLevels(float input, float rpmPosition, bool playing)
			{
				// Restarts when playback is wanted again and the layer is active; when stopped and not
				// wanted, levels are left untouched.
				if (!audio.isPlaying)
				{
					if (playing && active)
					{
						audio.Play();
					}
					else
					{
						return;
					}
				}
				else if (audio.isPlaying)
				{
					if (!playing || !active)
					{
						audio.Stop();
					}
				}

				if (active)
				{
					// With desiredInput 1, full throttle gives full weight and zero throttle gives
					// none; desiredInput 0 gives the reverse.
					matchedInput = Mathf.Abs((1f - input) - desiredInput);

					volume = 1f;

					pitch = 1f;

					if (rpmPosition < rpm)
					{
						// Rises from fadeInPoint to rpm; TorquePoint 0.675 gives 0.125 / 0.25 =
						// 0.5, and Lerp clamps anything below fadeInPoint to 0.
						volume = Mathf.Lerp(0f, 1f, (rpmPosition - fadeInPoint) / fadeLower);
					}
					else if (rpmPosition > rpm)
					{
						// InverseLerp(1, 0, x) is 1 - x clamped, so TorquePoint 0.9 gives 1 - 0.1
						// / 0.25 = 0.6.
						volume = Mathf.InverseLerp(1f, 0f, (rpmPosition - rpm) / fadeUpper);
					}

					// Pitch spans the whole fade range: TorquePoint 0.775 lies halfway and gives
					// 1.0 between 0.8 and 1.2.
					pitch = Mathf.Lerp(minPitch, maxPitch, (rpmPosition - fadeInPoint) / rpmRange);

					// The square root lifts quiet mixes: volume 0.25 at matched input 1 plays at
					// 0.5.
					audio.volume = Mathf.Sqrt(volume * matchedInput);
					audio.pitch = pitch;
				}
			}
		}
	}
}
