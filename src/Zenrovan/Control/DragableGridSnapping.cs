/*
 * Extends the base drag so that, while the object is held, a ray from the pointer looks for a
 * collider on the snapping layers every frame and moves the dragged transform to the grid cell
 * nearest the hit point. Update runs the base drag first and then overwrites the position, so the
 * snapped position wins within the frame. The last hit collider and point are kept in
 * snappedObject and snapPoint, which OnPointerUp reads. With no hit, release falls back to the
 * base behaviour; with a hit it applies the snap settings and raises onSnap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Zenrovan.Control
{
    /// <summary>
    /// Class for snapping dragables to a grid
    /// </summary>
    public class DragableGridSnapping : Dragable
    {
        [Tooltip("The size of the grid cells to snap to")]
        [Header("Snapping")]
        [SerializeField]
        private float snapSize = 1;
        [SerializeField]
        [Tooltip("If we should disable the rigidbod when we snap")]
        private bool disablePhysicsOnSnap;
        [Tooltip("If the dragable should move smoothly until it is released")]
        [SerializeField]
        private bool onlySnapWhenReleased;
        [SerializeField]
        [Tooltip("The layermask to snap to")]
        private LayerMask snappingLayermask;
        [SerializeField]
        [Tooltip("Listeners for when we snap to a target")]
        public UnityEvent onSnap;

        /// <summary>
        /// Collider hit by the latest ray while dragging, or null after a miss; it also serves as
        /// the snapped flag that release reads.
        /// </summary>
        protected Collider snappedObject;
        private Vector3 snapPoint;

        public bool IsSnapped
        {
            get
            {
                // Uses Unity's object-to-bool conversion, so a destroyed collider also counts as
                // not snapped.
                return snappedObject;
            }
        }

        public Collider SnappedObject
        {
            get
            {
                return snappedObject;
            }
        }

        protected override void Update()
        {
            base.Update();
            if (Selected)
            {
                Ray ray = CameraManager.Current.ScreenPointToRay(Input.mousePosition);
                RaycastHit raycastHit;
                // Trigger colliders count as snap targets, and the ray has no length limit.
                if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity, snappingLayermask, QueryTriggerInteraction.Collide))
                {
                    snappedObject = raycastHit.collider;
                    snapPoint = raycastHit.point;
                    if (!onlySnapWhenReleased)
                    {
                        draggingTransform.position = SnapPosition(raycastHit.point);
                    }
                }
                else
                {
                    // Clearing the target on a miss makes the next release take the plain base
                    // release path.
                    snappedObject = null;
                }
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (isDestroying)
            {
                return;
            }
            if (!snappedObject)
            {
                base.OnPointerUp(eventData);
            }
            else if (Selected)
            {
                Selected = false;
                // With disablePhysicsOnSnap set, the rigidbody stays kinematic and the colliders
                // stay off after snapping; EnableColliders still does nothing unless
                // disableColliders is set.
                EnablePhysics(!disablePhysicsOnSnap);
                EnableColliders(!disablePhysicsOnSnap);
                if (onlySnapWhenReleased)
                {
                    // In release-only mode the object lands on the grid cell of the last hit point.
                    draggingTransform.position = SnapPosition(snapPoint);
                }
                onSnap.Invoke();
            }
        }

        /// <summary>
        /// Rounds each axis to the nearest multiple of snapSize: with a size of 0.5, x = 1.3 gives
        /// 1.3 / 0.5 = 2.6, which rounds to 3 and becomes 1.5. Mathf.Round sends .5 to the even
        /// number, so 2.5 rounds to 2.
        /// </summary>
        private Vector3 SnapPosition(Vector3 position)
        {
            return new Vector3(
                        Mathf.Round(position.x / snapSize) * snapSize,
                        Mathf.Round(position.y / snapSize) * snapSize,
                        Mathf.Round(position.z / snapSize) * snapSize);
        }
    }
}
