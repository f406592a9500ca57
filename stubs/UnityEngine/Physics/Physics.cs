// Stand-in for UnityEngine.Physics, RaycastHit, LayerMask, QueryTriggerInteraction, Collision
// and Collision2D (Unity engine, not rebuilt): gravity, raycasts against the enabled
// colliders, and the physics step that moves the bodies. No collision solving: the host's part
// builds collisions (Host.MakeCollision...) and sends them with SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        private static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            Host.Resetting += () => gravity = defaultGravity;
        }

        public static Vector3 gravity { get; set; } = defaultGravity;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // The nearest hit among enabled colliders on active objects in the mask (triggers hit unless
        // Ignore is asked), skipping the colliders of the given body.
        internal static bool Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers, Rigidbody ignore, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Host.LiveObjects().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0).SelectMany(go => go.GetComponents<Collider>()))
            {
                if (c.enabled && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore) && (ignore == null || c.attachedRigidbody != ignore)
                    && c.Cast(ray, maxDistance, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        internal static void Step(float dt)
        {
            List<GameObject> live = Host.LiveObjects().Where(go => go.activeInHierarchy).ToList();
            foreach (WheelCollider wheel in live.SelectMany(go => go.GetComponents<WheelCollider>()).Where(w => w.enabled).ToList())
            {
                wheel.Step(dt);
            }
            foreach (Rigidbody body in live.SelectMany(go => go.GetComponents<Rigidbody>()).ToList())
            {
                body.Step(dt);
            }
            foreach (Rigidbody2D body in live.SelectMany(go => go.GetComponents<Rigidbody2D>()).ToList())
            {
                body.Step(dt);
            }
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static partial class Host
    {
        /// <summary>A collision with the other object's collider, as the engine would send it in OnCollisionEnter/Stay/Exit.</summary>
        public static Collision MakeCollision(Collider collider, Vector3 relativeVelocity, Vector3 impulse)
        {
            return new Collision { collider = collider, relativeVelocity = relativeVelocity, impulse = impulse };
        }

        /// <summary>A 2D collision with the other object's collider, as the engine would send it in OnCollisionEnter2D.</summary>
        public static Collision2D MakeCollision2D(Collider2D collider, Vector2 relativeVelocity)
        {
            return new Collision2D { collider = collider, relativeVelocity = relativeVelocity };
        }
    }
}
