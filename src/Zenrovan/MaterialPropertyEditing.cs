/*
 * Exposes write-only setters that change one float or color property on the referenced Material.
 * On Awake it reads that property's current value and passes it to OnInitialize, so listeners
 * start from the material's state. The channel setters read the whole color, replace one component
 * and write it back, which keeps the other three channels.
 */
using UnityEngine;

namespace Zenrovan
{
    public class MaterialPropertyEditing : MonoBehaviour
    {
        [Tooltip("The material that we are editing")]
        [SerializeField]
        private Material material;

        [SerializeField]
        [Tooltip("The type of the property")]
        private PropertyType propertyType;

        [Tooltip("The key to the selected property")]
        [SerializeField]
        private string property = "_Shininess";

        [SerializeField]
        [Tooltip("Initialize other objects with the current values of the material")]
        private UnityFloatEvent OnInitialize;

        /// <summary>
        /// Worked example: a color of (0.2, 0.4, 0.6, 1) set through Red = 0.9 becomes (0.9, 0.4,
        /// 0.6, 1).
        /// </summary>
        public float Red { set { Color color = material.GetColor(property); material.SetColor(property, new Color(value, color.g, color.b, color.a)); } }
        public float Green { set { Color color = material.GetColor(property); material.SetColor(property, new Color(color.r, value, color.b, color.a)); } }
        public float Blue { set { Color color = material.GetColor(property); material.SetColor(property, new Color(color.r, color.g, value, color.a)); } }
        public Color ColorValue { set { material.SetColor(property, value); } }
        public float Value { set { material.SetFloat(property, value); } }

        private void Awake()
        {
            float value = 0;

            // COLOR falls through to default, like any unlisted value, so the event receives 0.
            switch (propertyType)
            {
                case PropertyType.FLOAT:
                    value = material.GetFloat(property);
                    break;
                case PropertyType.COLOR_RED:
                    value = material.GetColor(property).r;
                    break;
                case PropertyType.COLOR_GREEN:
                    value = material.GetColor(property).g;
                    break;
                case PropertyType.COLOR_BLUE:
                    value = material.GetColor(property).b;
                    break;
                case PropertyType.COLOR_ALPHA:
                    value = material.GetColor(property).a;
                    break;
                default:
                    break;
            }

            // Runs once, in Awake, so later changes made to the material are not pushed to
            // listeners.
            OnInitialize.Invoke(value);
        }

        public enum PropertyType
        {
            FLOAT, COLOR, COLOR_RED, COLOR_GREEN, COLOR_BLUE, COLOR_ALPHA
        }
    }
}
