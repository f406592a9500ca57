/*
 * Gives the signed shortest difference, from -180 to 180 degrees, between two rotations' Euler
 * angles on one axis, each axis read on its own.
 */
using UnityEngine;

namespace Zenrovan.General
{
    public static class QuaternionExtensions
    {
        /// <summary>The signed smallest angle from this rotation's x euler angle to the target's.</summary>
        public static float SignedXAngle(this Quaternion from, Quaternion to)
        {
            // Example: from x 350 and to x 10 gives 20, not -340.
            return Mathf.DeltaAngle(from.eulerAngles.x, to.eulerAngles.x);
        }

        public static float SignedYAngle(this Quaternion from, Quaternion to)
        {
            return Mathf.DeltaAngle(from.eulerAngles.y, to.eulerAngles.y);
        }

        public static float SignedZAngle(this Quaternion from, Quaternion to)
        {
            return Mathf.DeltaAngle(from.eulerAngles.z, to.eulerAngles.z);
        }
    }
}
