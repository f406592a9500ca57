/*
 * Shows a Motor's boost level as a fraction of its maximum on the attached Slider, optionally
 * finding the motor on the Player-tagged object in Awake.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Zenrovan.Vehicle
{
	[RequireComponent(typeof(Slider))]
	public class BoostDisplay : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("The motor boost that we are displaying level for")]
		private Motor motorBoost;

		[Tooltip("If we should target the player motor")]
		[SerializeField]
		private bool targetPlayer;

		private Slider boostSlider;

		private void Awake()
		{
			boostSlider = GetComponent<Slider>();

			if (targetPlayer)
			{
				motorBoost = GameObject.FindWithTag("Player").GetComponent<Motor>();

				if (!motorBoost)
				{
					Debug.LogError(name + " is trying to find a MotorBoost component on the player but the player does not have one");
				}
			}
		}

		private void Update()
		{
			if (motorBoost)
			{
				// BoostLevel 25 of MaxBoost 100 sets the value to 0.25.
				boostSlider.value = motorBoost.BoostLevel / motorBoost.MaxBoost;
			}
		}
	}
}
