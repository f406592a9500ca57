/*
 * Record stores the transform and, when the object has a Rigidbody2D, the body's state through the
 * serializer classes. Rewind applies whichever were stored, so Rewind before any Record changes
 * nothing.
 */
using UnityEngine;
using Zenrovan.Serialization;

namespace Zenrovan
{
    /// <summary>
    /// Records the object's transform and 2D body, and puts them back.
    /// </summary>
    public class ComponentSnapshot : MonoBehaviour
    {
        private TransformSerializer transformState;
        private Rigidbody2DSerializer bodyState;

        public void Record()
        {
            transformState = new TransformSerializer(transform);
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            // Null when there is no body, so Rewind then restores only the transform.
            bodyState = body ? new Rigidbody2DSerializer(body) : null;
        }

        public void Rewind()
        {
            if (transformState != null)
            {
                transformState.Apply(transform);
            }
            if (bodyState != null)
            {
                bodyState.Apply(GetComponent<Rigidbody2D>());
            }
        }
    }
}
