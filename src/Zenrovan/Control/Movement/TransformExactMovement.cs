/*
 * Each elected update it places the transform at a rest local position plus the summed offsets of
 * all movement controls, either directly or lerped toward that point. The offsets are added only
 * while input is enabled, so with input disabled the transform returns to rest. The rest point is
 * captured in Start, and the DefaultPosition setter can move it afterwards.
 */
using UnityEngine;

namespace Zenrovan.Control.Movement
{
    /// <summary>
    /// Can linearly move a transform with buttons
    /// </summary>
    public class TransformExactMovement : TransformControl
    {
        [Tooltip("If we should lerp the movement")]
        [Header("Control")]
        [SerializeField]
        private bool lerpMovement;
        /// <summary>
        /// Multiplied by Time.deltaTime, this gives the fraction of the remaining distance covered
        /// per frame: 5 × 0.02 closes 10% of it.
        /// </summary>
        [SerializeField]
        [Tooltip("The multiplier to lerp by")]
        private float lerpMultiplier = 1;

        [SerializeField]
        [Tooltip("All of the movement controls to implement")]
        private ControlInput[] movementControls;

        private Vector3 defaultPosition;

        public Vector3 DefaultPosition
        {
            set
            {
                defaultPosition = value;
            }
        }

        void Start()
        {
            // Start overwrites any value given to DefaultPosition before it runs.
            defaultPosition = transform.localPosition;
        }

        public override void ElectedUpdate()
        {
            Vector3 outputPosition = defaultPosition;
            // Without input, the target is the rest position alone.
            if (InputEnabled)
            {
                for (int i = 0; i < movementControls.Length; i++)
                {
                    outputPosition += movementControls[i].GetTranslatedInput(Input);
                }
            }
            // A lerp factor of 1 or more per frame snaps straight to the target.
            transform.localPosition = lerpMovement ? Vector3.Lerp(transform.localPosition, outputPosition, lerpMultiplier * Time.deltaTime) : outputPosition;
        }
    }
}
