/*
 * A base MonoBehaviour whose Update calls NewUpdate every frame and IntervalUpdate whenever the
 * accumulated frame time reaches updateInterval.
 */
using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// NewUpdate runs every frame, IntervalUpdate each time updateInterval seconds have passed.
    /// </summary>
    public class FastBehaviour : MonoBehaviour
    {
        [SerializeField][Tooltip("Seconds between IntervalUpdate calls")]
        protected float updateInterval = 0.1f;

        private float timeSinceInterval;

        protected virtual void Update()
        {
            NewUpdate();
            timeSinceInterval += Time.deltaTime;
            if (timeSinceInterval >= updateInterval)
            {
                // Subtracting keeps the leftover time: with an interval of 0.1, a 0.15 s frame
                // makes one call and leaves 0.05. At most one call happens per frame, even when
                // several intervals have passed.
                timeSinceInterval -= updateInterval;
                IntervalUpdate();
            }
        }

        protected virtual void NewUpdate()
        {
        }

        protected virtual void IntervalUpdate()
        {
        }
    }
}
