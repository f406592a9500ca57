/*
 * Scrolls this renderer's texture opposite to a target Rigidbody's motion, running after Update
 * each frame. Velocity becomes a per-frame displacement, is scaled per axis, is negated on the
 * chosen x and z axes and is added to the main texture offset.
 */
using UnityEngine;

namespace Zenrovan.Rendering
{
    public class AntiMovementTexture : MonoBehaviour
    {
        [Tooltip("The multiplier to apply to the movement")]
        [SerializeField]
        private Vector3 multiplier = new Vector3(0, 0, 1); //we want a multiplier to control how much it moves

        [SerializeField]
        [Tooltip("The rigidbody that we are mirroring")]
        private Rigidbody targetRigidbody; //the rigidbody to mimic

        [SerializeField]
        [Tooltip("The axis to move in the opposite direction")]
        private AxisToggle axisToMove;

        [SerializeField]
        [Tooltip("If we should automatically target the player rigid body")]
        private bool targetPlayerRigidbody;

        [Tooltip("Switch the movement from x and y axis on the texture")]
        [SerializeField]
        private bool switchYXAxis;

        private Vector3 newMovement;
        private Vector3 targetVelocity; //the value to move the texture by
        private Material mat; //the material to use

        private Vector2 movement;

        private void Awake()
        {
            if (targetPlayerRigidbody)
            {
                targetRigidbody = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
            }
            // Reading material gives this renderer its own copy, so offset changes don't spread to
            // other users of the asset.
            mat = GetComponent<Renderer>().material; //get the material
        }

        private void LateUpdate()
        {
            // Example: velocity (0, 0, 10), deltaTime 0.02 and multiplier (0, 0, 1) give (0, 0,
            // 0.2). With z toggled the offset moves by (0, -0.2), or by (-0.2, 0) when the axes
            // are switched.
            targetVelocity = targetRigidbody.velocity * Time.deltaTime;
            targetVelocity.Scale(multiplier);

            float x = axisToMove.x ? -targetVelocity.x : 0;
            float z = axisToMove.z ? -targetVelocity.z : 0;

            if (switchYXAxis)
            {
                movement = new Vector2(z, x);
            }
            else
            {
                movement = new Vector2(x, z);
            }

            mat.mainTextureOffset += movement;
        }
    }
}
