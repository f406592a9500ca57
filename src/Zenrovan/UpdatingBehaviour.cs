/*
 * Lets a subclass choose in the inspector which loop runs its ElectedUpdate: frame, physics step
 * or late frame. The other two callbacks still fire but do nothing.
 */
using UnityEngine;

namespace Zenrovan
{
    public enum UpdateMethod
    {
        UPDATE,
        FIXED_UPDATE,
        LATE_UPDATE
    }

    /// <summary>
    /// Runs ElectedUpdate from the one of Update, FixedUpdate and LateUpdate that updateMethod names.
    /// </summary>
    public abstract class UpdatingBehaviour : MonoBehaviour
    {
        [SerializeField][Tooltip("The update callback ElectedUpdate runs in")]
        protected UpdateMethod updateMethod = UpdateMethod.UPDATE;

        public abstract void ElectedUpdate();

        /// <summary>
        /// A subclass overriding Update, FixedUpdate or LateUpdate must call the base method, or
        /// ElectedUpdate stops running from that callback.
        /// </summary>
        protected virtual void Update()
        {
            if (updateMethod == UpdateMethod.UPDATE)
            {
                ElectedUpdate();
            }
        }

        protected virtual void FixedUpdate()
        {
            if (updateMethod == UpdateMethod.FIXED_UPDATE)
            {
                ElectedUpdate();
            }
        }

        protected virtual void LateUpdate()
        {
            if (updateMethod == UpdateMethod.LATE_UPDATE)
            {
                ElectedUpdate();
            }
        }
    }
}
