/*
 * Serializable on/off flags for each axis of a vector (x, y, z) or of a rotation (x, y, z, w),
 * plus a ParentSetting choice.
 */
using System;

namespace Zenrovan
{
    [Serializable]
    public class AxisToggle
    {
        public bool x;
        public bool y;
        public bool z;
    }

    [Serializable]
    public class RotationAxisToggle
    {
        public bool x;
        public bool y;
        public bool z;
        public bool w;
    }

    public enum ParentSetting
    {
        NONE,
        CHILD,
        SIBLING,
        ROOT
    }
}
