using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Component used to match some aspect of another objects transform
    /// </summary>
    public class MatchTargetTransform : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The target to match")]
        private Transform target = null;

        [Tooltip("The update method to use")]
        [SerializeField]
        private UpdateMethod updateMethod = UpdateMethod.UPDATE;

        [Tooltip("If we should maintain the default offset from the transform")]
        [SerializeField]
        private bool maintainOffset = false;

        [Tooltip("The axis for position to match")]
        [SerializeField]
        private AxisToggle positionAxis = default;

        [Tooltip("The axis for rotation to match")]
        [SerializeField]
        private RotationAxisToggle rotationAxis = default;

        [SerializeField]
        [Tooltip("The scale axis to match")]
        private AxisToggle scaleAxis = default;

        private Vector3 positionOffset = new Vector3();

        /// <summary>
        /// The target must be assigned before Awake. The offset is captured once here, so later
        /// changes to the layout do not refresh it.
        /// </summary>
        private void Awake()
        {
            positionOffset = target.position - transform.position;
        }

        /// <summary>
        /// Only the callback matching updateMethod does any work, so matching runs once per frame
        /// or physics step.
        /// </summary>
        private void Update()
        {
            if(target && updateMethod == UpdateMethod.UPDATE)
            {
                Move();
                Rotate();
                Scale();
            }
        }

        private void FixedUpdate()
        {
            if(target && updateMethod == UpdateMethod.FIXED_UPDATE)
            {
                Move();
                Rotate();
                Scale();
            }
        }

        private void LateUpdate()
        {
            if(target && updateMethod == UpdateMethod.LATE_UPDATE)
            {
                Move();
                Rotate();
                Scale();
            }
        }

        /// <summary>
        /// Move towards the target locker position
        /// </summary>
        private void Move()
        {
            float x = positionAxis.x ? target.position.x : transform.position.x;
            float y = positionAxis.y ? target.position.y : transform.position.y;
            float z = positionAxis.z ? target.position.z : transform.position.z;

            Vector3 newPos = new Vector3(x, y, z);

            // The offset is target minus this object, so subtracting it on the matched axes keeps
            // the starting distance. For example, a target at (5,0,0) with an offset of (2,0,0)
            // places this object at (3,0,0).
            if(maintainOffset)
            {
                newPos -= new Vector3(positionAxis.x ? positionOffset.x : 0, positionAxis.y ? positionOffset.y : 0, positionAxis.z ? positionOffset.z : 0);
            }

            transform.position = newPos;
        }

        /// <summary>
        /// Rotate towards the target locker position
        /// </summary>
        private void Rotate()
        {
            // Euler angles are matched on the chosen axes; with x, y and z toggled this reproduces
            // the target's world rotation exactly. w names no axis and is not read.
            float x = rotationAxis.x ? target.eulerAngles.x : transform.eulerAngles.x;
            float y = rotationAxis.y ? target.eulerAngles.y : transform.eulerAngles.y;
            float z = rotationAxis.z ? target.eulerAngles.z : transform.eulerAngles.z;

            transform.rotation = Quaternion.Euler(x, y, z);
        }

        /// <summary>
        /// Scale towards the target locker position
        /// </summary>
        private void Scale()
        {
            // Copies localScale, so a target under a scaled parent can match numerically yet
            // differ in world size.
            float x = scaleAxis.x ? target.localScale.x : transform.localScale.x;
            float y = scaleAxis.y ? target.localScale.y : transform.localScale.y;
            float z = scaleAxis.z ? target.localScale.z : transform.localScale.z;

            transform.localScale = new Vector3(x, y, z);
        }
    }
}
