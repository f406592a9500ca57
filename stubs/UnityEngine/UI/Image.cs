// Stand-in for UnityEngine.UI.Image (Unity UI, not rebuilt): a Graphic that keeps the sprite it
// shows; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
