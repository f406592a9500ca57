using Zenrovan.UserInput;
using System;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Zenrovan.Control
{
    /// <summary>
    /// A base class for custom drag behaviours
    /// </summary>
    public class Dragable : Selectable, IPointerDownHandler, IPointerUpHandler, IInitializable
    {
        [SerializeField]
        [Header("Dragging")]
        [Tooltip("Object to generate input values from, must inherit IInput")]
        private UnityEngine.Object inputObject;

        [Tooltip("The actual transform that we move around once the collider is selected, uses this transform by default")]
        [SerializeField]
        protected Transform draggingTransform;

        [Tooltip("If we should maintain pointer offset when dragging")]
        [SerializeField]
        private bool maintainPointerOffset = true;
        [Tooltip("If we should remove the parent when dragged")]
        [SerializeField]
        protected bool clearParentWhenDrag;
        [SerializeField]
        [Tooltip("If we should disable the colliders when dragging")]
        protected bool disableColliders = true;

        protected Rigidbody rBody;
        protected IInput Input { get; set; }
        public bool Initialized { get { return false; } }

        private Collider[] colliders;
        private Vector3 dragOffset;

        protected virtual void Awake()
        {
            Initialize();
        }
        private void OnValidate()
        {
            Input = inputObject.Validate<IInput>();
        }
        /// <summary>
        /// Every frame, checks if the collider is being held down, then moves all attached transforms to represent that
        /// </summary>
        protected virtual void Update()
        {
            // Only a selected dragable follows the pointer; once Fire1 is no longer held, it is
            // released through the normal pointer-up path so physics and colliders are restored.
            if (Selected)
            {
                if (!Input.GetButton("Fire1"))
                {
                    ForceDeselect();
                    // Return so the released object is not moved again this frame.
                    return;
                }
                UpdateMovement();
            }

        }

        /// <summary>
        /// When the control is pressed, selects it, then disables physics on the dragged transform
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (isDestroying)
            {
                return;
            }
            // OnSelect runs before Select, so selection handlers run before physics and colliders
            // are turned off.
            OnSelect();
            Select();
        }

        /// <summary>
        /// When we stop holding the collider, deselects it, then enables physics on the dragged transform
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (isDestroying)
            {
                return;
            }
            OnRelease();
            // Physics is restored after Selected is cleared, and colliders only when
            // disableColliders is set.
            Selected = false;
            EnablePhysics(true);
            if (disableColliders)
            {
                EnableColliders(true);
            }
        }

        public void ForceSelect()
        {
            // This sends a synthetic pointer event through the event system, so subclass overrides
            // of OnPointerDown run as they would for a real press.
            var pointerData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, pointerData, ExecuteEvents.pointerDownHandler);
        }

        public void ForceDeselect()
        {
            var pointerData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, pointerData, ExecuteEvents.pointerUpHandler);
        }

        /// <summary>
        /// Initialize all references
        /// </summary>
        public void Initialize()
        {
            // Initialize runs from Awake, so Input, the dragged transform, its rigidbody and its
            // child colliders are set before the first Update.
            Input = inputObject.Validate<IInput>();
            if (!draggingTransform)
            {
                draggingTransform = transform;
            }
            rBody = draggingTransform.GetComponent<Rigidbody>();
            // The colliders are cached once here, so colliders added under the dragged transform
            // later are not toggled.
            colliders = draggingTransform.GetComponentsInChildren<Collider>();
        }
        /// <summary>
        /// If the collider is being held down, move all attached transforms to represent that
        /// </summary>
        private void UpdateMovement()
        {
            // A RectTransform follows the raw screen position, because UI positions are already in
            // screen space.
            if (draggingTransform is RectTransform)
            {
                draggingTransform.position = GetUIDragPosition() + dragOffset;
            }
            else
            {
                draggingTransform.position = GetDragPosition() + dragOffset;
            }
        }

        /// <summary>
        /// Select the attached draggingTransformes
        /// </summary>
        private void Select()
        {
            Selected = true;
            // Making the body kinematic stops gravity and collisions from fighting the position
            // that is set every frame.
            EnablePhysics(false);
            EnableColliders(false);
            if (maintainPointerOffset)
            {
                dragOffset = draggingTransform.position - (draggingTransform is RectTransform ? GetUIDragPosition() : GetDragPosition());
            }
            if (clearParentWhenDrag)
            {
                if (draggingTransform is RectTransform)
                {
                    draggingTransform.SetParent(draggingTransform.root);
                }
                else
                {
                    draggingTransform.SetParent(null);
                }
            }
        }

        protected void EnablePhysics(bool enabled)
        {
            if (rBody)
            {
                rBody.isKinematic = !enabled;
            }
        }

        protected void EnableColliders(bool enabled)
        {
            if(disableColliders)
            {
                foreach (Collider c in colliders)
                {
                    c.enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Gets the world positino that the collider should be moved to based on the controller and collider positions
        /// </summary>
        /// <returns></returns>
        private Vector3 GetDragPosition()
        {
            // The depth passed is the object's current camera-space z, so the object keeps its
            // distance from the camera while it is dragged.
            return CameraManager.Current.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, CameraManager.Current.transform.InverseTransformPoint(draggingTransform.position).z));
        }
        private Vector3 GetUIDragPosition()
        {
            return Input.mousePosition;
        }
    }
}
