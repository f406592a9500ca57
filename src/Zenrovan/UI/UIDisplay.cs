/*
 * Writes a string into the sibling Text through a composite format; for example, format "Score:
 * {0}" with "12" shows "Score: 12".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovan.UI
{
    /// <summary>
    /// Shows values in its Text through format ({0} is the value).
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class UIDisplay : MonoBehaviour
    {
        [SerializeField][Tooltip("The format of the displayed value, {0} is the value")]
        protected string format = "{0}";

        protected Text displayText;

        protected virtual void Awake()
        {
            displayText = GetComponent<Text>();
        }

        public void SetDisplayText(string text)
        {
            // A format using {1} or higher, or with unbalanced braces, throws FormatException.
            displayText.text = string.Format(format, text);
        }
    }
}
