/*
 * Writes the current gear's name to this UI display each time the Gearbox raises onGearChanged,
 * optionally finding the Player-tagged gearbox in Awake; nothing is written until the first
 * change.
 */
using UnityEngine;
using Zenrovan.UI;



namespace Zenrovan.Vehicle
{
	public class GearDisplay : UIDisplay
	{
		[SerializeField]
		[Tooltip("The gearbox we are displaying info for")]
		private Gearbox targetGearbox;

		[Tooltip("If we should auto target the player")]
		[SerializeField]
		private bool autoTargetPlayer;


		private void Awake()
		{
			base.Awake();

			if (autoTargetPlayer)
			{
				targetGearbox = GameObject.FindGameObjectWithTag("Player").GetComponent<Gearbox>();
			}

			targetGearbox.onGearChanged.AddListener(() =>
			{
				Display();
			});
		}

		private void Display()
		{
			SetDisplayText(targetGearbox.CurrentGear.name);
		}
	}
}
