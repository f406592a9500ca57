/*
 * Adds to the camera's field of view once at startup, scaled by screen shape.
 */
using UnityEngine;

namespace Zenrovan
{
	public class CameraZoomWithAspect : MonoBehaviour
	{
		private void Awake()
		{
			// For example, a 1920x1080 landscape screen gives 0.5625.
			float num = (float)Screen.height / (float)Screen.width;
			base.GetComponent<Camera>().fieldOfView += num * this.multiplier;
		}

		public float multiplier = 1f;
	}
}
