/*
 * Each ElectedUpdate reads the axis named by rotationAxis from Input, and AntiRotate eases this
 * object's local rotation z value toward minus half that input. Input is resolved from inputObject
 * in Awake and again on inspector edits.
 */
using Zenrovan.UserInput;
using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Rotation anti rotaion, used to counter input rotations
    /// </summary>
    public class AntiRotation : UpdatingBehaviour
    {
        [Tooltip("Object to generate input values from, must inherit IInput")]
        [SerializeField]
        private UnityEngine.Object inputObject = default(UnityEngine.Object);

        [Tooltip("The axis to use for rotation")]
        [SerializeField]
        private string rotationAxis = "Horizontal";

        public IInput Input
        {
            get;
            set;
        }

        protected virtual void Awake()
        {
            Input = inputObject.Validate<IInput>();
        }

        private void OnValidate()
        {
            Input = inputObject.Validate<IInput>();
        }

        public override void ElectedUpdate()
        {
            AntiRotate(Input.GetAxis(rotationAxis));
        }

        public void AntiRotate(float input)
        {
            float speed = 4;

            input = -input / 2;

            // The blend factor is deltaTime times 4, so with input 1 the goal is -0.5, and from z
            // 0 at deltaTime 0.02 one step gives -0.04.
            input = Mathf.Lerp(transform.localRotation.z, input, Time.deltaTime * speed);

            transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y, input, transform.localRotation.w);
        }
    }
}
