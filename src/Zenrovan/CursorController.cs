using System.Linq;
using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// Which control the player uses: a connected gamepad, and its alternative scheme.
    /// </summary>
    public class CursorController : Singleton<CursorController>
    {
        [SerializeField][Tooltip("Use the alternative gamepad controls")]
        private bool alternativeControl;

        public static bool UsingController
        {
            get { return Input.GetJoystickNames().Any(name => !string.IsNullOrEmpty(name)); }
        }

        public bool AlternativeControl
        {
            get { return alternativeControl; }
        }
    }
}
