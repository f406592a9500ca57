// Stand-in for UnityEngine.Collider, BoxCollider, Collider2D, BoxCollider2D and PhysicMaterial
// (Unity engine, not rebuilt): a 3D collider is a unit box in its transform's space that
// Physics.Raycast tests; 2D colliders only keep their state.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The ray meets the box in the collider's own space; a ray starting inside it misses, as in Unity.
        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Ray local = new Ray(transform.InverseTransformPoint(ray.origin), transform.InverseTransformVector(ray.direction));
            if (!new Bounds(Vector3.zero, Vector3.one).IntersectRay(local, out float enter) || enter < 0f)
            {
                return false;
            }
            Vector3 point = transform.TransformPoint(local.GetPoint(enter));
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit { point = point, distance = distance, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PhysicMaterial : Object
    {
    }
}
