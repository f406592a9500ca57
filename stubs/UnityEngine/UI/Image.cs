// Stand-in for UnityEngine.UI.Image (Unity UI, not rebuilt): a Graphic whose color the scripts set;
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
    }
}
