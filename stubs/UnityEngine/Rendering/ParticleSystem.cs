// Stands in for UnityEngine.ParticleSystem: a cosmetic effect; Play and Pause have nothing to draw.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Pause()
		{
		}
	}
}
