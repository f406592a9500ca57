/*
 * A component whose OnSelect and OnRelease invoke serialized UnityEvents. Derived classes set
 * Selected, and can read isDestroying, which turns true in OnDestroy when overrides call the base
 * method.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Zenrovan.Control
{
    /// <summary>
    /// Base class for objects the user can select and release
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField][Tooltip("Listeners for when this object is selected")]
        public UnityEvent onSelect;
        [SerializeField][Tooltip("Listeners for when this object is released")]
        public UnityEvent onRelease;

        protected bool isDestroying;

        public bool Selected { get; protected set; }

        public void OnSelect()
        {
            onSelect.Invoke();
        }

        public void OnRelease()
        {
            onRelease.Invoke();
        }

        protected virtual void OnDestroy()
        {
            isDestroying = true;
        }
    }
}
