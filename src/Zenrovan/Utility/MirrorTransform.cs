/*
 * Each LateUpdate copies another transform's position and rotation in mirrored form.
 * MirrorMovement adds mirrorPosition on the toggled axes, then adds positionOffset, scales by
 * positionMultiplier, and rotates the result about the world origin by mirrorRotation.
 * MirrorRotation negates the toggled Euler angles and adds rotationOffset. mirrorSetRotation is
 * built once in Awake, so later changes to mirrorRotation are not picked up.
 */
using UnityEngine;

namespace Zenrovan.Utility
{
    public class MirrorTransform : MonoBehaviour
    {
        [Tooltip("The transform that we are mirroring")]
        [Header("General")]
        [SerializeField]
        public UnityEngine.Transform mirrorTransform = null;

        [Tooltip("The position to mirror from")]
        [SerializeField]
        public Vector3 mirrorPosition = Vector3.zero;

        [Tooltip("The offset to apply to the mirrored position")]
        [SerializeField]
        [Header("Position")]
        public Vector3 positionOffset = Vector3.zero;

        [Tooltip("The axis on which to mirror movement")]
        [SerializeField]
        public AxisToggle mirrorMovementAxis = null;

        [SerializeField]
        [Tooltip("The direction of the mirror to go in")]
        public Vector3 mirrorRotation = new Vector3(0, 0, 180);

        [Header("Rotation")]
        [SerializeField]
        [Tooltip("The offset to apply to rotation")]
        public Vector3 rotationOffset = Vector3.zero;

        [SerializeField]
        [Tooltip("The axis on which to mirror rotation")]
        public AxisToggle mirrorRotationAxis = null;

        [Tooltip("Multiplies each axis value of the final position")]
        [SerializeField]
        public Vector3 positionMultiplier = Vector3.one;

        /// <summary>
        /// This is the cached quaternion of mirrorRotation. The default (0,0,180) turns a point
        /// (1,2,0) into (-1,-2,0).
        /// </summary>
        Quaternion mirrorSetRotation = default(Quaternion);

        private void Awake()
        {
            mirrorSetRotation = Quaternion.Euler(mirrorRotation);
        }

        private void LateUpdate()
        {
            MirrorMovement();
            MirrorRotation();
        }

        /// <summary>
        /// Mirror the movement based on the axis values
        /// </summary>
        private void MirrorMovement()
        {
            float x = mirrorMovementAxis.x ? mirrorPosition.x + mirrorTransform.position.x : mirrorTransform.position.x;
            float y = mirrorMovementAxis.y ? mirrorPosition.y + mirrorTransform.position.y: mirrorTransform.position.y;
            float z = mirrorMovementAxis.z ? mirrorPosition.z + mirrorTransform.position.z : mirrorTransform.position.z;

            // The offset is added before scaling, so an offset of (1,0,0) with a multiplier of
            // (2,1,1) shifts x by 2.
            Vector3 newPos = new Vector3(x, y, z) + positionOffset;
            newPos.Scale(positionMultiplier);

            // The rotation turns the point about the world origin, not about mirrorTransform.
            newPos = mirrorSetRotation * newPos;

            transform.position = newPos;
        }

        /// <summary>
        /// Mirror the rotation based on the axis values
        /// </summary>
        private void MirrorRotation()
        {
            // eulerAngles reads in 0..360, so a negated angle lies in -360..0. Assigning it is
            // still valid: 30 becomes -30, the same as 330.
            float x = mirrorRotationAxis.x ? -mirrorTransform.eulerAngles.x : mirrorTransform.eulerAngles.x;
            float y = mirrorRotationAxis.y ? -mirrorTransform.eulerAngles.y : mirrorTransform.eulerAngles.y;
            float z = mirrorRotationAxis.z ? -mirrorTransform.eulerAngles.z : mirrorTransform.eulerAngles.z;

            transform.eulerAngles = new Vector3(x, y, z) + rotationOffset;
        }
    }
}
