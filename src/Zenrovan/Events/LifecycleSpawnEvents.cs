/*
 * Adds an onSpawned event to the lifecycle hooks, raised when OnSpawn is called through
 * ISpawnable.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Zenrovan.Events
{
	public class LifecycleSpawnEvents : LifecycleEvents, ISpawnable
	{
		[SerializeField][Tooltip("Methods to invoke when spawned")]
		[Header("Spawning")]
        public UnityEvent onSpawned;

		public void OnSpawn()
		{
			onSpawned.Invoke();
		}
	}
}
