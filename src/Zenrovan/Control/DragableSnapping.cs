/*
 * Extends the base drag so the held object snaps onto whatever collider on the snapping layers
 * lies under a ray, takes that collider's transform position, and can also join its hierarchy and
 * round its own rotation. The ray starts at the pointer or at this object's screen position,
 * depending on mode. While the object is selected, each frame runs the base drag first. It then
 * detaches the object when a parent mode is set, raycasts, and snaps, reparents and rotates on a
 * hit. On release, having no target falls back to the base release; otherwise the physics settings
 * are applied, release-only placement happens, and onSnap is raised.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Zenrovan.Control
{
    /// <summary>
    /// Class for snapping dragables to other objects
    /// </summary>
    public class DragableSnapping : Dragable
    {
        /// <summary>
        /// POINTER_POSITION aims the ray from the pointer. TRANSFORM_POSITION aims it through the
        /// screen point of this component's own transform, so snapping follows where the object is
        /// and not where the pointer is.
        /// </summary>
        private enum SnapToMode
        {
            POINTER_POSITION,
            TRANSFORM_POSITION
        }

        [Header("Snapping")]
        [Tooltip("If when we release we are snapping to another object, then become a child/sibling of that object")]
        [SerializeField]
        private ParentSetting setParentMode = ParentSetting.NONE;
        /// <summary>
        /// Rotation step in degrees. Zero switches SnapRotation from rounding to copying the
        /// target's angles.
        /// </summary>
        [Tooltip("The amount that we snap rotation values to")]
        [SerializeField]
        private float snapRounding = 90;
        [Tooltip("Which axis to snap rotation on")]
        [SerializeField]
        private RotationAxisToggle rotationSnapping;
        [Tooltip("If we should ignore snapping if the collider we are snapping to has children (helps to make sure only one object snaps at a time)")]
        [SerializeField]
        private bool ignoreSnappingIfHasChildren;
        [SerializeField]
        [Tooltip("If the dragable should move smoothly until it is released")]
        private bool onlySnapWhenReleased;
        [SerializeField]
        [Tooltip("If we should disable the rigidbod when we snap")]
        private bool disablePhysicsOnSnap;
        [SerializeField]
        [Tooltip("The layermask to snap to")]
        private LayerMask snappingLayermask;
        [Tooltip("The mode for snapping to objects")]
        [SerializeField]
        private SnapToMode mode;
        [SerializeField]
        [Tooltip("Listeners for when we snap to a target")]
        public UnityEvent onSnap;

        /// <summary>
        /// Transform of the collider last hit while dragging. The public setter lets other code set
        /// it, which decides whether release uses the snap path or the base one.
        /// </summary>
        protected Transform snappedObject;

        public bool IsSnapped
        {
            get
            {
                return snappedObject;
            }
        }

        public Transform SnappedObject
        {
            get
            {
                return snappedObject;
            }
            set
            {
                snappedObject = value;
            }
        }

        protected override void Update()
        {
            base.Update();
            if (Selected)
            {
                // The object is detached every frame before the raycast. After a miss it therefore
                // stays unparented, and after a hit it is reparented again below.
                if (setParentMode != ParentSetting.NONE)
                {
                    draggingTransform.SetParent(null);
                }
                Ray ray;
                if (mode == SnapToMode.POINTER_POSITION)
                {
                    ray = CameraManager.Current.ScreenPointToRay(Input.mousePosition);
                }
                else
                {
                    // Goes from world to screen and back into a ray, so the cast passes through
                    // transform.position and not through draggingTransform.
                    ray = CameraManager.Current.ScreenPointToRay(CameraManager.Current.WorldToScreenPoint(transform.position));
                }
                RaycastHit raycastHit;
                if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity, snappingLayermask, QueryTriggerInteraction.Collide))
                {
                    // Returns early without touching snappedObject, so a target set on an earlier
                    // frame is kept. Rotation snapping is skipped for this frame.
                    if (ignoreSnappingIfHasChildren && raycastHit.collider.transform.childCount > 0)
                    {
                        return;
                    }
                    snappedObject = raycastHit.collider.transform;
                    if (!onlySnapWhenReleased)
                    {
                        // Overwrites the pointer-following position that base.Update set this
                        // frame.
                        draggingTransform.position = snappedObject.position;
                    }

                    if (setParentMode != ParentSetting.NONE && snappedObject)
                    {
                        Transform parent;
                        // CHILD parents under the target, SIBLING under the target's parent, and
                        // any other non-NONE setting under the target's root.
                        if (setParentMode == ParentSetting.CHILD)
                        {
                            parent = snappedObject;
                        }
                        else if (setParentMode == ParentSetting.SIBLING)
                        {
                            parent = snappedObject.parent;
                        }
                        else
                        {
                            parent = snappedObject.root;
                        }

                        draggingTransform.SetParent(parent);
                        // Looked up after the reparent, so it finds the Rigidbody on the root of
                        // this component's hierarchy as it stands now, and wakes it.
                        Rigidbody rBody = transform.root.GetComponent<Rigidbody>();
                        if(rBody)
                        {
                            rBody.WakeUp();
                        }
                        
                    }
                    // Runs on every frame with a hit, including in release-only mode, so rotation
                    // snaps during the drag even when position does not.
                    SnapRotation();
                }
                else
                {
                    // A miss clears the target, and release then falls back to the base behaviour.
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
                EnablePhysics(!disablePhysicsOnSnap);
                EnableColliders(!disablePhysicsOnSnap);
                if (onlySnapWhenReleased)
                {
                    // In release-only mode the object jumps to the target's position only now.
                    draggingTransform.position = snappedObject.position;
                }
                onSnap.Invoke();
            }
        }

        /// <summary>
        /// Snap rotation based on rotation axis boolean values
        /// </summary>
        private void SnapRotation()
        {
            float x;
            float y;
            float z;
            // With a rounding of zero, each chosen Euler angle is copied from the target.
            if (snapRounding == 0)
            {
                x = rotationSnapping.x ? snappedObject.eulerAngles.x : draggingTransform.eulerAngles.x;
                y = rotationSnapping.y ? snappedObject.eulerAngles.y : draggingTransform.eulerAngles.y;
                z = rotationSnapping.z ? snappedObject.eulerAngles.z : draggingTransform.eulerAngles.z;
                draggingTransform.rotation = Quaternion.Euler(x, y, z);
            }
            else
            {
                // Rounds the current angle to the nearest step: with 90, y = 130 gives 1.44, which
                // rounds to 1, so 90. Since eulerAngles lie in 0 to 360, 320 rounds to 360, which
                // is the same as 0.
                x = rotationSnapping.x ? Mathf.Round((draggingTransform.eulerAngles.x) / snapRounding) * snapRounding : draggingTransform.eulerAngles.x;
                y = rotationSnapping.y ? Mathf.Round((draggingTransform.eulerAngles.y) / snapRounding) * snapRounding : draggingTransform.eulerAngles.y;
                z = rotationSnapping.z ? Mathf.Round((draggingTransform.eulerAngles.z) / snapRounding) * snapRounding : draggingTransform.eulerAngles.z;
                draggingTransform.rotation = Quaternion.Euler(new Vector3(x, y, z));
            }
        }
    }
}
