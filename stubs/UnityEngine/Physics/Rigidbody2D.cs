// Stand-in for UnityEngine.Rigidbody2D (Unity engine, not rebuilt): a plain body that, unless
// kinematic, integrates force, gravity and angular drag once per physics step.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        // Unity's default; no script changes it.
        private const float angularDrag = 0.05f;
        private Vector2 acceleration;

        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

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

        public void AddForce(Vector2 force)
        {
            acceleration += force / mass;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (acceleration + (Vector2)Physics.gravity * gravityScale) * dt;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                position += velocity * dt;
                rotation += angularVelocity * dt;
            }
            acceleration = Vector2.zero;
        }
    }
}
