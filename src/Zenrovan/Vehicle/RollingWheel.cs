/*
 * Each frame, copies a WheelCollider's world pose onto this transform so the visible wheel follows
 * the simulated one.
 */
using UnityEngine;
namespace Zenrovan.Vehicle
{
    public class RollingWheel : MonoBehaviour 
    {
        [Tooltip("The wheel collider to mimic")]
        [SerializeField]
        [Header("Wheel")]
        WheelCollider wheelCollider;

        void Update()
        {
            Move();

            CheckWheelSpin();
        }

        void CheckWheelSpin()
        {
            WheelHit hit;

            wheelCollider.GetGroundHit(out hit);
        }

        void Move()
        {
            // GetWorldPose fills both values with the collider's position after suspension travel
            // and its rotation from steering and spin.
            Vector3 position;
            Quaternion rotation;

            // Get where we should be in virtual space
            wheelCollider.GetWorldPose(out position, out rotation);

            // Update to match
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
