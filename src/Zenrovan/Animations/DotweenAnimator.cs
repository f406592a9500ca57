using UnityEngine;

namespace Zenrovan.Animations
{
    /// <summary>
    /// Turns the transform by a DotweenRotation over its duration, frame by frame.
    /// </summary>
    public class DotweenAnimator : MonoBehaviour
    {
        private Quaternion start, end;
        private float duration, elapsed;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Starts the turn; a turn still playing ends at once first.
        /// </summary>
        public void PlayAnimation(DotweenRotation animation)
        {
            if (IsPlaying)
            {
                transform.rotation = end;
            }
            start = transform.rotation;
            end = start * Quaternion.Euler(animation.rotation);
            duration = animation.duration;
            elapsed = 0;
            IsPlaying = true;
        }

        private void Update()
        {
            if (IsPlaying)
            {
                elapsed += Time.deltaTime;
                IsPlaying = elapsed < duration;
                transform.rotation = IsPlaying ? Quaternion.Slerp(start, end, elapsed / duration) : end;
            }
        }
    }
}
