using UnityEngine;

namespace Zenrovan.Vehicle
{
    public class WheelMovement : MonoBehaviour 
    {
        protected const float FULL_ROTATION = 360f;

        [SerializeField][Tooltip("The diameter of the wheel")]
        protected float diameter = 1f;
        [SerializeField]
        [Tooltip("The axis to spin the wheels around")]
        protected Vector3 rollAxis = Vector3.right;
        protected Rigidbody rBody;
        protected RigidbodyExtension speedMonitor;

        protected float angularMovement;
        protected float circumference;

        protected virtual void Awake()
        {
            rBody = GetComponentInParent<Rigidbody>();
            speedMonitor = GetComponentInParent<RigidbodyExtension>();

            // PI * diameter
            circumference = diameter * Mathf.PI;
        }

        protected virtual void Update()
        {
            UpdateSpeed(speedMonitor.Speed, speedMonitor.LocalVelocity);

            // Rotate the wheel
            transform.Rotate(rollAxis, angularMovement * Time.deltaTime);
        }

        public void UpdateSpeed(float speed, Vector3 localVelocity)
        {
            // getting wheel speed in degrees per second
            angularMovement = (localVelocity.magnitude / circumference) * FULL_ROTATION;

            // Need to know if we're going bk or forward. We'll simply look at the local
            // forward velocity. If <= 0 we're going backwards
            angularMovement = localVelocity.z > 0f ? angularMovement : -angularMovement;
        }
    }
}
