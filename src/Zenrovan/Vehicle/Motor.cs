/*
 * Turns a throttle input and a 0–1 speed ratio into drive power. The ratio is stored as
 * TorquePoint, samples torqueCurve, and the result is scaled by maxPower, the input and a boost
 * multiplier. Update sets that multiplier each frame from the boost button, spending BoostLevel
 * while the button is held. CalculatePower also raises backfireListeners by chance on sharp drops
 * in the ratio, near the top of the range, or when coasting above half. ShutDown zeroes Power and
 * makes CalculatePower return 0 until Running is set again.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenrovan.UserInput;
namespace Zenrovan.Vehicle
{
    public class Motor : MonoBehaviour 
    {
        #region Variables 
        [SerializeField][Header("Input")][Tooltip("Object to generate input values from, must inherit IInput")]
        Object inputObject;
        [SerializeField]
        [Header("Power")]
        [Tooltip("The acceleration torque curve.")]
        AnimationCurve torqueCurve;
        [SerializeField]
        [Tooltip("Homer Simpson's alias")]
        float maxPower = 100f;
        [SerializeField]
        [Header("Effects")]
        [Tooltip("The range that the torque point must jump to trigger a backfire")]
        float backfireJumpRange = 0.2f;
        [Range(0f, 1f)]
        [Tooltip("The chance that the motor will trigger the backfire event")]
        [SerializeField]
        float backfireChance = 0.1f;
        [SerializeField]
        [Tooltip("The minimum delay between backfires")]
        float backfireDelay = 0.2f;
        [SerializeField]
        [Tooltip("The backfire listeners to invoke when torque point suddenly changes, or sitting on the limiter")]
        UnityEvent backfireListeners;
        [SerializeField]
        [Header("Boost")]
        [Tooltip("The max boost level that we can have")]
        float maxBoost = 5f;
        [Tooltip("The multiplier to add to the power")]
        [SerializeField]
        float boostPower = 1.5f;
        [Tooltip("The input name to check")]
        [SerializeField]
        string boostInputName = "Boost";
        [Tooltip("If the boost should refill on awake")]
        [SerializeField]
        bool refillOnAwake;

        /// <summary>
        /// This is 1 normally and boostPower while boosting. Update rewrites it every frame, so a
        /// BoostPower call made elsewhere lasts only until the next Update.
        /// </summary>
        float boostPowerMultiplier = 1f;
        float curveLength;
        /// <summary>
        /// The TorquePoint from the previous running CalculatePower call, used to spot sudden
        /// drops.
        /// </summary>
        float lastTorquePoint;
        float lastBackfireTime;
        #endregion

        #region Getters And Setters

        public bool Running { get; set; }
        public float TorquePoint { get; set; }
        public float Power { get; private set; }
        public float BoostLevel { get; set; }
        public float MaxBoost { get { return maxBoost; } }
        public IInput Input { get; set; }

        #endregion

        void Awake()
        {
            Running = true;
            // Update calls Input.GetButton every frame, so inputObject has to provide an IInput.
            Input = inputObject.Validate<IInput>();

            if(refillOnAwake)
            {
                RefreshBoost();
            }
        }

        void OnValidate()
        {
            Input = inputObject.Validate<IInput>();
        }

        /// <summary>
        /// Boost drains one unit per second while held. The multiplier is 1 once the button is
        /// released or the level hits zero.
        /// </summary>
        void Update()
        {
            // A full default maxBoost of 5 lasts five seconds of holding. The last frame can push
            // BoostLevel slightly below zero, after which this check fails.
            if (BoostLevel > 0f && Input.GetButton(boostInputName))
            {
                BoostLevel -= Time.deltaTime;
                BoostPower(boostPower);
            }
            else
            {
                BoostPower(1f);
            }
        }

        public void BoostPower(float percentage)
        {
            boostPowerMultiplier = percentage;
        }

        public void ShutDown()
        {
            Running = false;
            Power = 0f;
        }

        public float CalculatePower(float input, float speedRatio)
        {
            // TorquePoint is stored before the Running check, so rpm displays still follow the
            // ratio after ShutDown.
            TorquePoint = speedRatio;

            // Check if it exists and we are running
            if (!Running)
            {
                // Power and lastTorquePoint are left untouched here. The first call after a
                // restart therefore compares against the ratio from before the stop.
                return 0f;
            }
            
            // Check for valid backfire then raise event as needed  
            else if(
                ((lastTorquePoint - TorquePoint) > backfireJumpRange) ||
                 TorquePoint >= 0.999f ||
                 TorquePoint > 0.5f && input == 0f
            )
            {
                // A backfire is triggered by a drop of more than backfireJumpRange since the last
                // call (0.9 to 0.6 at the default 0.2), by a ratio of 0.999 or more, or by a ratio
                // above 0.5 with zero input. It then fires at most once per backfireDelay, each
                // time with probability backfireChance.
                if(Time.time - lastBackfireTime > backfireDelay && Random.Range(0f,1f) < backfireChance)
                {
                    lastBackfireTime = Time.time;
                    backfireListeners.Invoke();
                }
            }

            // Store last torque point
            lastTorquePoint = TorquePoint;
            
            // Return new power based on input prohibited by rpm
            return Power = (torqueCurve.Evaluate(TorquePoint) * maxPower) * input * boostPowerMultiplier;
        }

        public void AddBoost(float amount)
        {
            // With maxBoost 5 and level 4, adding 3 gives 5. A negative amount drains the level
            // but never below 0.
            BoostLevel = Mathf.Clamp(BoostLevel + amount, 0f, maxBoost);
        }

        public void RefreshBoost()
        {
            BoostLevel = maxBoost;
        }
    }
}
