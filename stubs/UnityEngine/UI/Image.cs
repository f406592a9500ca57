// Stand-in for UnityEngine.UI.Image (Unity UI, not rebuilt): a Graphic whose color and sprite the
// scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
