// Stand-in for UnityEngine.Collider, BoxCollider, Collider2D, BoxCollider2D and PhysicMaterial
// (Unity engine, not rebuilt): a 3D collider is a box (unit box, or BoxCollider's center/size)
// in its transform's space that Physics.Raycast tests; 2D colliders only keep their state.
namespace UnityEngine
{
    public class Collider : Component
    {
        static Collider()
        {
            Physics.Hook();
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        // The ray meets the box in the collider's own space; a ray starting inside it misses, as in Unity.
        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds box = LocalBox;
            Ray local = new Ray(transform.InverseTransformPoint(ray.origin), transform.InverseTransformVector(ray.direction));
            if (!box.IntersectRay(local, out float enter) || enter < 0f)
            {
                return false;
            }
            Vector3 localPoint = local.GetPoint(enter);
            Vector3 point = transform.TransformPoint(localPoint);
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance)
            {
                return false;
            }
            Vector3 face = Vector3.zero;
            Vector3 offset = localPoint - box.center;
            int axis = 0;
            for (int i = 1; i < 3; i++)
            {
                if (Mathf.Abs(offset[i]) / box.extents[i] > Mathf.Abs(offset[axis]) / box.extents[axis])
                {
                    axis = i;
                }
            }
            face[axis] = Mathf.Sign(offset[axis]);
            hit = new RaycastHit { point = point, normal = transform.TransformDirection(face), distance = distance, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }
}
