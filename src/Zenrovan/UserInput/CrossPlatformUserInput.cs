/*
 * Each member passes straight through to the legacy Input class; the asset keeps no state of its
 * own.
 */
using UnityEngine;

namespace Zenrovan.UserInput
{
    /// <summary>IInput read from the engine's Input.</summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Cross Platform User Input")]
    public class CrossPlatformUserInput : ScriptableObject, IInput
    {
        /// <summary>
        /// Names must exist in the Input Manager; an unknown name makes Input throw
        /// ArgumentException.
        /// </summary>
        public bool GetButton(string name)
        {
            return Input.GetButton(name);
        }

        public float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }

        public Vector3 mousePosition => Input.mousePosition;
    }
}
