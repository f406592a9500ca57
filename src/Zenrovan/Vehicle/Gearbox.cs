/*
 * Holds a vehicle's gear, which is neutral, reverse or one of an array of forward gears, and
 * shifts it on request or, when automatic, when the caller's speed ratio crosses the current
 * gear's shift points. Shift requests pass through InvokeGearChange, which schedules the same
 * method again after shiftDelay and ignores requests while one is pending; the later call then
 * makes the change. Each completed change copies the new gear's maxSpeed into the
 * RigidbodyVehicleExtension on this object and raises onGearChanged.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Zenrovan.Vehicle
{
    /* ********************************
    * Gearbox.cs
    * Gearbox for vehicles
    **********************************/

    public class Gearbox : MonoBehaviour 
    {
        #region Variables 
        [Header("General")]
        [SerializeField][Tooltip("If the gearbox should change gears automatically")]
        bool automatic;
        [SerializeField][Tooltip("If we should debug the gearbox")]
        bool debug;
        [Header("Gears")]
        [SerializeField][Tooltip("The forward gears in this gearbox ie. 1-6")]
        Gear[] forwardGears;
        [SerializeField]
        [Tooltip("The neutral gear.")]
        Gear neutralGear;
        [SerializeField]
        [Tooltip("The reverse gear.")]
        Gear reverseGear;
        [Tooltip("The time that it takes to shift gear")]
        [SerializeField] float shiftDelay = 0.1f;
        [Tooltip("Methods to invoke when the gear is changed")]
        [SerializeField] public UnityEvent onGearChanged;

        public Gear CurrentGear { get; private set; }

        /// <summary>
        /// Index of the forward gear in use. Entering neutral or reverse resets it to 0, so leaving
        /// those states lands in first gear.
        /// </summary>
        int currentForwardGear;
        /// <summary>
        /// Set from the moment a shift is scheduled until its delayed call runs. While it is set,
        /// automatic checks are skipped and GetAppliedPower cuts power.
        /// </summary>
        bool changingGear;

        RigidbodyVehicleExtension speedMonitor;

        #endregion

        void Start()
        {
            speedMonitor    = GetComponent<RigidbodyVehicleExtension>();
            CurrentGear     = automatic ? forwardGears[0] : neutralGear;
        }

        public void CheckToChangeGear(float torquePoint, float input)
        {
            if (automatic && !changingGear)
            {
                AutomaticallyChangeGear(torquePoint, input);
            }
        }

        public void CheckToChangeIntoGear(float point)
        {
            // This only lifts an automatic box out of neutral, once point passes neutral's own
            // shiftUpPoint.
            if (automatic && CurrentGear == neutralGear && !changingGear && point > neutralGear.shiftUpPoint)
            {
                ChangeUpGear();
           }
        }

        /// <summary>
        /// With power 80 in a forward gear and input 0.5, this returns 80. With zero input, in
        /// neutral, or while a shift is pending, it returns 80 × noPowerMultiplier: 8 at 0.1, or 0
        /// at the default. In reverse with negative input it returns -|power|.
        /// </summary>
        public float GetAppliedPower(float power, float input, float noPowerMultiplier = 0f)
        {
            if (changingGear == false)
            {
                if(CurrentGear == reverseGear && input < 0f)
                {
                  return -Mathf.Abs(power);
                }

                if(CurrentGear != neutralGear && CurrentGear != reverseGear && input > 0f)
                {
                   return Mathf.Abs(power);
                }
            }

            return power * noPowerMultiplier; 
        }

        public void ChangeDownGear()
        {
            if (InvokeGearChange("ChangeDownGear"))
            {
                return;
            }

            if (CurrentGear != neutralGear)
            {
                // First gear and reverse both keep index 0, so a downshift from either goes to
                // neutral. SetNeutralGear then schedules its own delay, so neutral is reached
                // after two shiftDelays.
                if (currentForwardGear == 0)
                    SetNeutralGear();
                else
                {
                    currentForwardGear--;
                    PutInGear();
                }
            }
        }

        public void SetReverseGear()
        {
            if (InvokeGearChange("SetReverseGear"))
            {
                return;
            }

            if (CurrentGear != reverseGear)
            {
                currentForwardGear = 0;
                CurrentGear = reverseGear;

                // Update the speed monitor to use the new speed
                speedMonitor.MaxSpeed = CurrentGear.maxSpeed;

                onGearChanged.Invoke();
            }
        }

        public void SetNeutralGear()
        {
            if (InvokeGearChange("SetNeutralGear"))
            {
                return;
            }

            if (CurrentGear != neutralGear)
            {
                currentForwardGear = 0;
                CurrentGear = neutralGear;

                // Update the speed monitor to use the new speed
                speedMonitor.MaxSpeed = CurrentGear.maxSpeed;

                onGearChanged.Invoke();
            }
        }

        public void ChangeUpGear()
        {
            // When the index is already the last forward gear, the request ends here and no delay
            // or power cut is scheduled.
            if (currentForwardGear != forwardGears.Length - 1)
            {
                if (InvokeGearChange("ChangeUpGear"))
                {
                    return;
                }

                if (CurrentGear == neutralGear)
                {
                    currentForwardGear = 0;
                    PutInGear();
                }
                else if (CurrentGear == reverseGear)
                {
                   // Reverse steps up to neutral rather than first gear, and this also takes two
                   // shiftDelays.
                   currentForwardGear = 0;
                   SetNeutralGear();
                }
                else if (currentForwardGear < forwardGears.Length - 1)
                {
                    currentForwardGear++;
                    PutInGear();
                }
            }
        }

        void PutInGear()
        {
            CurrentGear = forwardGears[currentForwardGear];

            // Update the speed monitor to use the new speed
            speedMonitor.MaxSpeed = CurrentGear.maxSpeed;

            onGearChanged.Invoke();
        }

        void AutomaticallyChangeGear(float driveRatio, float input)
        {
            // MaxSpeed is refreshed on every automatic check, so the speed ratio tracks the
            // current gear even before any shift.
            speedMonitor.MaxSpeed = CurrentGear.maxSpeed;

            if (CurrentGear == reverseGear)
            {
                // Reverse is left only for forward input below reverse's shiftDownPoint. PutInGear
                // then selects forwardGears[0] at once, with no shift delay.
                if(input > 0f && driveRatio < CurrentGear.shiftDownPoint)
                {
                        PutInGear();
                }
            }
            else if (CurrentGear != reverseGear)
            {
                if (driveRatio > CurrentGear.shiftUpPoint)
                {
                    ChangeUpGear();
                }
                else if (driveRatio < CurrentGear.shiftDownPoint && currentForwardGear != 0)
                {
                    // A higher gear drops one step. From first gear or neutral, only negative
                    // input leads anywhere, to reverse. For example, ratio 0.1 under the default
                    // 0.25 with input -1 selects reverse.
                    ChangeDownGear();
                }
                else if (driveRatio < CurrentGear.shiftDownPoint && currentForwardGear == 0 && input < 0f)
                {
                    SetReverseGear();
                }
            }
        }

        // Invoke change
        bool InvokeGearChange(string changeGearMethod)
        {
            if(debug)
            {
                print(changeGearMethod);
            }
            
            // On a fresh request, this cancels every pending invoke on this component, schedules
            // the named method and returns true so the caller stops. Once nothing is pending, the
            // next call clears the flag and returns false, which lets the caller shift.
            if (!changingGear)
            {
                CancelInvoke();
                
                Invoke(changeGearMethod, shiftDelay);

                return changingGear = true;
            }
            else if (!IsInvoking())
            {
                return changingGear = false;
            }

            return changingGear;    
        }

        [System.Serializable]
        public class Gear
        {
            [Tooltip("The name of the gear for display (ie R, N, 1, 2, 3)")]
            public string name = "N";
            [Tooltip("The max speed through this gear")]
            public float maxSpeed = 20f;
            /// <summary>
            /// Both shift points are compared with the caller's speed ratio. VehicleController
            /// derives that ratio from drive-wheel speed over the MaxSpeed set from this gear, so
            /// 0.95 and 0.25 on a gear with maxSpeed 20 mean shifting up past 19 and down under 5.
            /// </summary>
            [Range(0f, 1f)]
            [Tooltip("The shift up point in the gear as a percent, from 0-1")]
            public float shiftUpPoint = 0.95f;
            [Tooltip("The shift down point in the gear as a percent, from 0-1")]
            [Range(0f, 1f)]
            public float shiftDownPoint = 0.25f;
        }
    }
}
