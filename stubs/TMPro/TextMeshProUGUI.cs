// Stand-in for TextMesh Pro's TextMeshProUGUI (TextMesh Pro package, not rebuilt): the text the
// scripts read and write; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
