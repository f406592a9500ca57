/*
 * A base for controls that, in Awake, turns the serialized inputObject into the IInput its
 * subclasses read through Input. A subclass overriding Awake must call the base method, or Input
 * stays null.
 */
using UnityEngine;
using Zenrovan.UserInput;

namespace Zenrovan.Control
{
    /// <summary>
    /// Base class for transform controls, handles Input initialization
    /// </summary>
    public abstract class TransformControl : UpdatingBehaviour
    {
        [SerializeField][Tooltip("Object to generate input values from, must inherit IInput")]
        private Object inputObject;

        protected IInput Input { get; private set; }

        public bool InputEnabled { get; set; } = true;

        protected virtual void Awake()
        {
            Input = inputObject.Validate<IInput>();
        }
    }
}
