/*
 * Caches the ParticleSystem on this GameObject in Awake and exposes public methods to pause it and
 * resume it with Play.
 */
using UnityEngine;

namespace Global
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleHelper : MonoBehaviour
	{
		ParticleSystem particles;

		private void Awake() {
			particles = GetComponent<ParticleSystem>();
		}

		public void PauseParticles() {
			particles.Pause();
		}

		public void ResumeParticles() {
			particles.Play();
		}
	}
}
