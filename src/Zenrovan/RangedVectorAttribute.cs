/*
 * A field attribute carrying min and max bounds, both fixed by its constructor.
 */
using UnityEngine;

namespace Zenrovan
{
    public class RangedVectorAttribute : PropertyAttribute
    {
        public float min;
        public float max;

        public RangedVectorAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
