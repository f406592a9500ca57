// Stand-in for UnityEngine.WheelCollider and WheelHit (Unity engine, not rebuilt): grounded when a
// ray down from the wheel meets a collider within its radius; motor and brake torque push its
// rigidbody along the wheel's forward, turned by steerAngle about its up axis; rpm follows the
// body's speed along the wheel.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        private WheelHit groundHit;
        private float groundDistance;
        private float spin;
        internal float forwardSlip;

        public float radius { get; set; } = 0.5f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; private set; }
        public bool isGrounded { get; private set; }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = groundHit;
            return isGrounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = isGrounded ? transform.position + transform.up * (radius - groundDistance) : transform.position;
            quat = transform.rotation * Quaternion.Euler(spin, steerAngle, 0f);
        }

        // Rays pass through wheels.
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }

        internal void Step(float dt)
        {
            Rigidbody body = attachedRigidbody;
            isGrounded = Physics.Cast(new Ray(transform.position, -transform.up), radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore, body, out RaycastHit ground);
            groundHit = isGrounded ? new WheelHit { point = ground.point, forwardSlip = forwardSlip } : default(WheelHit);
            groundDistance = ground.distance;
            if (!body)
            {
                return;
            }
            Vector3 forward = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward;
            float speed = Vector3.Dot(body.velocity, forward);
            rpm = speed / (2f * Mathf.PI * radius) * 60f;
            spin = (spin + rpm * 6f * dt) % 360f;
            if (isGrounded)
            {
                // The brake stops no more than the speed that the forces added so far this step leave,
                // so the braking wheels of one body together bring it to rest, not past it.
                float motor = motorTorque / radius;
                float left = Vector3.Dot(body.PendingVelocity(dt), forward) + motor / body.mass * dt;
                float brake = Mathf.Min(brakeTorque / radius, Mathf.Abs(left) * body.mass / dt);
                body.AddForce(forward * (motor - (left < 0f ? -brake : brake)));
            }
        }
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public float forwardSlip { get; set; }
    }

    public static partial class Host
    {
        /// <summary>Sets the forward slip that the wheel's ground hits report (the engine's tyre model is not rebuilt).</summary>
        public static void SetWheelSlip(WheelCollider wheel, float forwardSlip)
        {
            wheel.forwardSlip = forwardSlip;
        }
    }
}
