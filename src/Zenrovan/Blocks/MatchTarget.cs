using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Zenrovan.Animations;

namespace Zenrovan
{
    /// <summary>
    /// Tells whether the block on this object sits on its target (and its mirror on the mirror target).
    /// </summary>
    public class MatchTarget : MonoBehaviour
    {
        [SerializeField][Tooltip("The transform the block must match")]
        private Transform target;
        [SerializeField][Tooltip("The transform the mirrored block must match (optional)")]
        private Transform mirrorTarget;

        [Tooltip("Methods to invoke when the block matches")]
        public UnityEvent onMatch;
        [Tooltip("Methods to invoke when the block does not match")]
        public UnityEvent onMismatch;

        private BlockController block;

        private void Awake()
        {
            block = GetComponent<BlockController>();
            block.matchTarget = this;
        }

        /// <summary>
        /// Checks the position now, or once every block has settled.
        /// </summary>
        public void CheckPosition(bool waitUntilStable)
        {
            Func<bool> matches = () => mirrorTarget ? block.IsPositionWithinErrorThreshold(target.position, mirrorTarget.position) : block.IsPositionWithinErrorThreshold(target.position);
            if (waitUntilStable)
            {
                StartCoroutine(Check(() => BlockController.AllBlocksStable, matches));
            }
            else
            {
                Report(matches());
            }
        }

        /// <summary>
        /// Checks the rotation once the block's turn has ended.
        /// </summary>
        public void CheckRotation()
        {
            DotweenAnimator turn = GetComponent<DotweenAnimator>();
            StartCoroutine(Check(() => !turn || !turn.IsPlaying, () => block.IsRotationWithinErrorThreshold(target.rotation)));
        }

        private IEnumerator Check(Func<bool> ready, Func<bool> matches)
        {
            yield return new WaitUntil(ready);
            Report(matches());
        }

        private void Report(bool match)
        {
            (match ? onMatch : onMismatch).Invoke();
        }
    }
}
