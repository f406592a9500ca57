using UnityEngine;

namespace Zenrovan.Rendering
{
    /// <summary>
    /// Eases a material colour toward desiredColor in steps of updateInterval, and stops once the
    /// timer reaches 1.
    /// </summary>
    public class MaterialColorFading : FastBehaviour
    {
        [SerializeField]
        [Tooltip("The color we are lerping to")]
        public Color desiredColor = Color.white; //the desired color we want to lerp to

        [Tooltip("The speed we are lerping")]
        [SerializeField]
        [Header("Color Animation")]
        private float lerpSpeed = .1f; //the speed at which to lerp the color

        private float lerpTimer;

        [SerializeField]
        [Tooltip("The key to access the color in the material")]
        private string materialColorKey = "_Color";

        [SerializeField]
        [Tooltip("The materail that is used to display effect")]
        [Header("Material")]
        private Material effectMaterial; //the material to animate on

        protected override void IntervalUpdate()
        {
            if (lerpTimer < 1 && lerpSpeed != 0)
            {
                // The lerp starts from the current colour each step, so the approach speeds up;
                // the final step, with t reaching 1, lands exactly on the target.
                lerpTimer += updateInterval * lerpSpeed;
                Color currentColor = effectMaterial.GetColor(materialColorKey); //get the color of the material
                effectMaterial.SetColor(materialColorKey, Color.Lerp(currentColor, desiredColor, lerpTimer));
            }
        }
    }
}
