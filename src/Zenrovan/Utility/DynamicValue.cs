using System;
using System.Globalization;
using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// How a value is compared with another
    /// </summary>
    public enum ComparisonMode
    {
        EQUAL,
        NOT_EQUAL,
        LESS,
        LESS_OR_EQUAL,
        GREATER,
        GREATER_OR_EQUAL
    }

    /// <summary>
    /// The types a DynamicValue field may choose from
    /// </summary>
    public class SelectedTypesAttribute : PropertyAttribute
    {
        public readonly Type[] types;

        public SelectedTypesAttribute(params Type[] types)
        {
            this.types = types;
        }
    }

    /// <summary>
    /// A value of a chosen type, kept as text
    /// </summary>
    [Serializable]
    public class DynamicValue
    {
        [SerializeField][Tooltip("The full name of the value's type, e.g. System.Int32")]
        private string type = "";

        [SerializeField][Tooltip("The value as text")]
        private string value = "";

        /// <summary>
        /// The value as its chosen type, null when no type is chosen
        /// </summary>
        public object Value => string.IsNullOrEmpty(type) ? null : Convert.ChangeType(value, Type.GetType(type), CultureInfo.InvariantCulture);

        /// <summary>
        /// Compare x with the value
        /// </summary>
        public bool Compare(IComparable x, ComparisonMode mode)
        {
            int result = x.CompareTo(Value);

            switch(mode)
            {
                case ComparisonMode.NOT_EQUAL:
                    return result != 0;
                case ComparisonMode.LESS:
                    return result < 0;
                case ComparisonMode.LESS_OR_EQUAL:
                    return result <= 0;
                case ComparisonMode.GREATER:
                    return result > 0;
                case ComparisonMode.GREATER_OR_EQUAL:
                    return result >= 0;
                default:
                    return result == 0;
            }
        }
    }
}
