/*
 * Text subclass with int and float setters, so events can write numbers straight into the label
 * using culture-dependent ToString formatting.
 */
using UnityEngine.UI;

namespace Zenrovan.UI
{
    public class TextExtension : Text
    {
        public void SetIntValue(int value)
        {
            text = value.ToString();
        }

        public void SetFloatValue(float value)
        {
            text = value.ToString();
        }
    }
}
