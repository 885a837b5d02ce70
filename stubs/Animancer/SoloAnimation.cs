// Stands in for Animancer's SoloAnimation, a component that plays one animation clip: it keeps the normalized
// time that the game sets and draws nothing.
using UnityEngine;

namespace Animancer
{
	public class SoloAnimation : MonoBehaviour
	{
		public float NormalizedTime { get; set; }
	}
}
