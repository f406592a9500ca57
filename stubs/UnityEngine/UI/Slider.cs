// Stand-in for UnityEngine.UI.Slider (Unity UI, not rebuilt): its value, kept within its range.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField]
        private float m_MinValue = 0f;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private float m_Value;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }
}
