/*
 * Switches the start color of this object's ParticleSystem to a chosen entry of a configured color
 * array.
 */
using UnityEngine;

namespace SelreTor
{
	public class ParticleSystemExtension : MonoBehaviour
	{
		public Color[] colors;

		private ParticleSystem _particleSystem;

		public void Awake()
		{
			this._particleSystem = base.GetComponent<ParticleSystem>();
		}

		public void ChangeColor(int index)
		{
			ParticleSystem.MainModule main = this._particleSystem.main;
			// The index must be within colors, and Awake must have run first so the particle
			// system is set.
			main.startColor = colors[index];
		}
	}
}
