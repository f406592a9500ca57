/*
 * Each frame, writes the target Motor's TorquePoint to a Text as an rpm figure, using the format
 * string inherited from UIDisplay.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenrovan.UI;

namespace Zenrovan.Vehicle
{
    public class MotorDisplay : UIDisplay 
    {

        [SerializeField]
        [Tooltip("If we should auto target the player")]
        bool autoTargetPlayer;
        [Tooltip("The target motor that we are monitoring")]
        [SerializeField] Motor targetMotor;
        [Tooltip("The Text component that is used to display rpm")]
        [SerializeField] Text rpmDisplay;
        [Tooltip("The multiplier used to calculate the display (3.6kph, 2.23694mph)")]
        [SerializeField] float unitMultiplier = 1f;

        protected override void Awake()
        {
            base.Awake();

            // Looks up the Player-tagged object once. Update draws nothing while targetMotor is
            // unset.
            if(autoTargetPlayer)
                targetMotor = GameObject.FindGameObjectWithTag("Player").GetComponent<Motor>();
        }

        void Update()
        {
            if (targetMotor)
            {
                DisplayRPM();
            }
        }

        void DisplayRPM()
        {
            // TorquePoint 0.5 with unitMultiplier 1 gives 1000.5 before formatting, then "rpm" is
            // appended.
            rpmDisplay.text = string.Format(format, targetMotor.TorquePoint * unitMultiplier + 1000f) + "rpm";
        }
    }
}
