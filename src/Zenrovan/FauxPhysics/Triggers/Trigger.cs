using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenrovan.FauxPhysics.Triggers
{
    /// <summary>
    /// A 2D trigger that keeps the objects inside it that pass its tag filter.
    /// </summary>
    public class Trigger : MonoBehaviour
    {
        [SerializeField][Tooltip("Only colliders with this tag pass the trigger; empty lets any through")]
        private string filterTag;

        private readonly List<GameObject> inside = new List<GameObject>();

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (OnEnter(collider))
            {
                inside.Add(collider.gameObject);
            }
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            inside.Remove(collider.gameObject);
            OnExit(collider);
        }

        /// <summary>
        /// Whether the entering collider passes the trigger.
        /// </summary>
        protected virtual bool OnEnter(Component collider)
        {
            return string.IsNullOrEmpty(filterTag) || collider.CompareTag(filterTag);
        }

        /// <summary>
        /// Whether the leaving collider passes the trigger.
        /// </summary>
        protected virtual bool OnExit(Component collider)
        {
            return string.IsNullOrEmpty(filterTag) || collider.CompareTag(filterTag);
        }

        /// <summary>
        /// True when an object that is not ignored (null: none are) is inside.
        /// </summary>
        public bool IsIntersecting(List<GameObject> ignore)
        {
            return inside.Any(o => o != null && (ignore == null || !ignore.Contains(o)));
        }
    }
}
