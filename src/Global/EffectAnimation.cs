/*
 * Holds two inspector settings for an effect animation: an early-end lead-up time and automatic
 * cleanup.
 */
using UnityEngine;

namespace Global
{
	public class EffectAnimation : MonoBehaviour
	{
		[Tooltip("Time in seconds to END EARLY and resume combat")]
		public float leadupTime = 0;
		[Tooltip("Uncheck to manually clean up using CleanupEffectAnimation message")]
		public bool autoCleanup = true;
	}
}
