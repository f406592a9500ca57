// Stand-in for UnityEngine.Rigidbody2D, RigidbodyType2D and ForceMode2D (Unity engine, not
// rebuilt): a plain dynamic body that integrates force, gravity and drag once per physics step.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private Vector2 acceleration, velocityChange;
        private Vector2? movePosition;

        static Rigidbody2D()
        {
            Physics.Hook();
        }

        public RigidbodyType2D bodyType { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Force)
            {
                acceleration += force / mass;
            }
            else
            {
                velocityChange += force / mass;
            }
        }

        public void MovePosition(Vector2 position)
        {
            movePosition = position;
        }

        internal void Step(float dt)
        {
            if (movePosition.HasValue)
            {
                position = movePosition.Value;
                movePosition = null;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity = (velocity + (acceleration + (Vector2)Physics.gravity * gravityScale) * dt + velocityChange) * Mathf.Clamp01(1f - drag * dt);
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                position += velocity * dt;
                rotation += angularVelocity * dt;
            }
            acceleration = velocityChange = Vector2.zero;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }
}
