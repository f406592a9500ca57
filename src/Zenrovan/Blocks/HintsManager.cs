using System.Linq;

namespace Zenrovan
{
    /// <summary>
    /// Fades each hint block out while a placed block sits on it, and in otherwise.
    /// </summary>
    public static class HintsManager
    {
        public static void UpdateHintsStatus()
        {
            var blocks = BlockController.AllBlockControllers.Where(b => b != null).ToList();
            foreach (BlockController hint in blocks.Where(b => b.IsHint()))
            {
                if (blocks.Any(b => !b.IsHint() && !b.IsSelected && b.IsPositionWithinErrorThreshold(hint.transform.position) && b.IsRotationWithinErrorThreshold(hint.transform.rotation)))
                {
                    hint.HintBlockFadeOut();
                }
                else
                {
                    hint.HintBlockFadeIn();
                }
            }
        }
    }
}
