using System;
using UnityEngine;

namespace Zenrovan.Animations
{
    /// <summary>
    /// A turn for DotweenAnimator to play.
    /// </summary>
    [Serializable]
    public class DotweenRotation
    {
        [Tooltip("The turn, in degrees")]
        public Vector3 rotation;
        [Tooltip("Seconds the turn takes")]
        public float duration = 0.2f;
    }
}
