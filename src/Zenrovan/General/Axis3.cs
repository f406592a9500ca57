/*
 * Names three axes and maps them to unit vectors: X to right, Y to up, any other value to forward.
 */
using UnityEngine;

namespace Zenrovan.General
{
    public enum Axis3
    {
        X,
        Y,
        Z
    }

    public static class Axis3Extensions
    {
        public static Vector3 ToVector3(this Axis3 axis)
        {
            return axis == Axis3.X ? Vector3.right : axis == Axis3.Y ? Vector3.up : Vector3.forward;
        }
    }
}
