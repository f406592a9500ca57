/*
 * Scales a fixed direction by the value an IInput gives for a named axis. For example, the
 * defaults with an axis value of -0.5 give (-0.5, 0, 0).
 */
using System;
using UnityEngine;
using Zenrovan.UserInput;

namespace Zenrovan.Control
{
    /// <summary>
    /// An input axis and the direction it moves along
    /// </summary>
    [Serializable]
    public class ControlInput
    {
        [SerializeField][Tooltip("The name of the input axis")]
        private string axis = "Horizontal";
        [SerializeField][Tooltip("The direction the axis value is applied along")]
        private Vector3 direction = Vector3.right;

        public Vector3 GetTranslatedInput(IInput input)
        {
            return direction * input.GetAxis(axis);
        }
    }
}
