/*
 * Each elected update it sums the movement controls and translates the transform along the pivot's
 * axes. Active input is scaled up with distance from the pivot. When there is no input, the
 * previous frame's movement is eased, either decaying with drag or stopping at once. PivotDistance
 * is recomputed before the move so that the scaling uses the current distance.
 */
using UnityEngine;

using Zenrovan.UserInput;
using Zenrovan.General;

namespace Zenrovan.Control.Movement
{
    public class TransformMovement : TransformControl
    {
        [Header("Control")]
        [Tooltip("The pivot that we are connected to, uses this transform by default")]
        [SerializeField]
        private Transform pivot;
        [SerializeField]
        [Tooltip("All of the movement controls to implement")]
        private ControlInput[] movementControls;

        [SerializeField]
        [Tooltip("If the sensitivity should increse with the distance from the pivot")]
        [Header("Sensitivity")]
        private bool increaseSensitivityWithDistance;
        [SerializeField]
        [Tooltip("The max increase increase in sensitivity")]
        private float maxSensitivity = 5;
        [Tooltip("The distance for max sensitivity")]
        [SerializeField]
        private float maxSensitivityDistance = 100;

        [Tooltip("If the rotation should carry momentum when the user stops the gesture")]
        [Header("Physics")]
        [SerializeField]
        private bool carryMomentum;
        [SerializeField]
        [Tooltip("The friction to apply to momentum after movement stops")]
        private float drag = .05f;

        public Transform Pivot
        {
            get
            {
                // Falls back to this transform, and PivotDistance is then always 0, so no extra
                // sensitivity applies.
                if (!pivot)
                {
                    return transform;
                }
                return pivot;
            }
        }

        public float PivotDistance { get; private set; }

        private Vector3 lastMovement;

        public override void ElectedUpdate()
        {
            PivotDistance = Vector3.Distance(transform.position, Pivot.position);
            Vector3 outputMovement = Vector3.zero;
            for (int i = 0; i < movementControls.Length; i++)
            {
                outputMovement += movementControls[i].GetTranslatedInput(Input);
            }
            // Unity's Vector3 inequality is approximate, so very tiny summed input counts as no
            // input and triggers easing.
            if (outputMovement != Vector3.zero)
            {
                outputMovement = IncreaseSensitivity(outputMovement);
            }
            else
            {
                // The last movement is eased, so momentum carries on after the input stops.
                outputMovement = EaseMovement(lastMovement);
            }
            lastMovement = outputMovement;
            // Moves along the pivot's axes, not along this transform's own axes.
            transform.Translate(outputMovement, Pivot);
        }

        public Vector3 EaseMovement(Vector3 movement)
        {
            if (carryMomentum)
            {
                // Divides by 1 + drag every frame: with 0.05 the speed halves after about 14
                // frames (1.05^14 ≈ 1.98).
                movement /= 1 + drag;
            }
            else
            {
                movement = Vector3.zero;
            }
            return movement;
        }

        public Vector3 IncreaseSensitivity(Vector3 movement)
        {
            if (increaseSensitivityWithDistance)
            {
                // Lerp clamps its fraction to 0..1. At distance 50 with a maximum distance of 100
                // and a maximum of 5, the factor is 3, and any distance past 100 stays at 5.
                movement *= Mathf.Lerp(1, maxSensitivity, PivotDistance / maxSensitivityDistance);
            }
            return movement;
        }
    }
}
