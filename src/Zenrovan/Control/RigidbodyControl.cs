/*
 * Serves as the shared base of the rigidbody controls. It resolves the inspector input object as
 * IInput, then caches the Rigidbody and every IContactControl found on this object and its
 * children. Subclasses that override Awake call base.Awake first, so Input is ready before they
 * use it.
 */
using UnityEngine;

namespace Zenrovan.Control
{
    /// <summary>
    /// Base class for all rigidbody controls, handles Input initialization
    /// </summary>
    public abstract class RigidbodyControl : MonoBehaviour
    {
        [SerializeField]
        [Header("Input")]
        [Tooltip("If we should debug this component")]
        protected bool debug;
        [Tooltip("Object to generate input values from, must inherit IInput")]
        [SerializeField]
        private Object inputObject;

        public Zenrovan.UserInput.IInput Input { get; set; }
        public Rigidbody Rigidbody { get; private set; }

        protected IContactControl[] groundedControls;

        protected virtual void Awake()
        {
            // Runs the validation at runtime too, because OnValidate is only called in the editor.
            OnValidate();
            Rigidbody = GetComponent<Rigidbody>();
            groundedControls = GetComponentsInChildren<IContactControl>();
        }

        private void OnValidate()
        {
            if(inputObject)
            {
                // An object that does not provide IInput is cleared from the field, so the
                // inspector drops an invalid reference.
                Input = inputObject.GetAs<Zenrovan.UserInput.IInput>();
                if(Input == null)
                {
                    inputObject = null;
                }
            }
        }
    }
}
