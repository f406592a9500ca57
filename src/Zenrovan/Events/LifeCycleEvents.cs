/*
 * Inspector-configured lifecycle hooks. onInitialize fires from whichever of Awake, Start or
 * OnEnable initializeMethod selects. onDeinitialize fires from OnDisable or OnDestroy as
 * deinitializeMethod selects, with destroy as the default. InvokeOnInitialize fires onInitialize
 * on demand.
 */
using Zenrovan.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Zenrovan.Events
{
	/// <summary>
	/// This objects provides possibilities to invoke actions in the MonoBehaviours lifecycle.
	/// </summary>
	public class LifecycleEvents : MonoBehaviour
	{


        [SerializeField][Tooltip("The initialize method to use")]
		private InitializeMethod initializeMethod;
		
        [SerializeField][Tooltip("Methods to invoke when the object awakens")]
        public UnityEvent onInitialize;


        [SerializeField][Tooltip("The initialize method to use")]
        private DeinitializeMethod deinitializeMethod = DeinitializeMethod.DESTROY;

        [SerializeField][Tooltip("Methods to invoke when the object starts")]
        public UnityEvent onDeinitialize;

        /// <summary>
        /// Invokes initialize events
        /// </summary>
        public void InvokeOnInitialize()
        {
            onInitialize.Invoke();
        }

        void Awake()
        {
            if (initializeMethod == InitializeMethod.AWAKE)
            {
                onInitialize.Invoke();
            }
        }

        void Start()
        {
            if (initializeMethod == InitializeMethod.START)
            {
                onInitialize.Invoke();
            }
        }

        /// <summary>
        /// With ENABLE, the event fires again each time the object is re-enabled.
        /// </summary>
        void OnEnable()
        {
            if (initializeMethod == InitializeMethod.ENABLE)
            {
                onInitialize.Invoke();
            }
        }

        /// <summary>
        /// With DISABLE, the event also fires while the object is being destroyed, since Unity
        /// disables an object before destroying it.
        /// </summary>
        void OnDisable()
        {
            if (deinitializeMethod == DeinitializeMethod.DISABLE)
            {
                onDeinitialize.Invoke();
            }
        }

        /// <summary>
        /// Unity calls OnDestroy only for objects that were active at some point, so a
        /// never-activated object never raises this.
        /// </summary>
        void OnDestroy()
        {
            if (deinitializeMethod == DeinitializeMethod.DESTROY)
            {
                onDeinitialize.Invoke();
            }
        }

	}
}
