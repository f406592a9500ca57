// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine, not rebuilt): a plain body that
// integrates force, torque, gravity and drag into velocity and pose once per physics step.
namespace UnityEngine
{
    /// <summary>
    /// Collects added forces and torques until Step, which applies any pending MovePosition or
    /// MoveRotation, folds gravity, drag and those forces into velocity and pose unless the body is
    /// kinematic, and then clears them; unlike Unity's Rigidbody, there is no inertia tensor and no
    /// angularDrag setting.
    /// </summary>
    public class Rigidbody : Component
    {
        // Unity's default; no script changes it.
        private const float angularDrag = 0.05f;
        private Vector3 acceleration, velocityChange, angularAcceleration, angularVelocityChange;
        private Vector3? movePosition;
        private Quaternion? moveRotation;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(force, mode, ref acceleration, ref velocityChange);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        // The stand-in gives every body an inertia of its mass about each axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Add(torque, mode, ref angularAcceleration, ref angularVelocityChange);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        // The centre of mass is the body's position.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - this.position, force), mode);
        }

        public void MovePosition(Vector3 position)
        {
            movePosition = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            moveRotation = rot;
        }

        // The stand-in's bodies never sleep.
        public void WakeUp()
        {
        }

        private void Add(Vector3 amount, ForceMode mode, ref Vector3 perSecond, ref Vector3 instant)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                amount /= mass;
            }
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                perSecond += amount;
            }
            else
            {
                instant += amount;
            }
        }

        /// <summary>The velocity that the forces added so far would give after a step of dt (gravity and drag aside).</summary>
        internal Vector3 PendingVelocity(float dt)
        {
            return velocity + acceleration * dt + velocityChange;
        }

        internal void Step(float dt)
        {
            if (movePosition.HasValue)
            {
                position = movePosition.Value;
            }
            if (moveRotation.HasValue)
            {
                rotation = moveRotation.Value;
            }
            movePosition = null;
            moveRotation = null;
            if (!isKinematic)
            {
                velocity = (velocity + (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt + velocityChange) * Mathf.Clamp01(1f - drag * dt);
                // Angular speed is capped at a fixed 7 rad/s; this stub has no maxAngularVelocity
                // property to change that cap, as Unity's Rigidbody has.
                angularVelocity = Vector3.ClampMagnitude((angularVelocity + angularAcceleration * dt + angularVelocityChange) * Mathf.Clamp01(1f - angularDrag * dt), 7f);
                position += velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0f)
                {
                    rotation = Quaternion.AngleAxis(angle, angularVelocity) * rotation;
                }
            }
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }
}
