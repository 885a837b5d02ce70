/*
 * Each time it is enabled, starts the sibling SoloAnimation at a random normalized time between 0
 * and 1.
 */
using System;
using Animancer;
using UnityEngine;

namespace Global
{
	[RequireComponent(typeof(SoloAnimation))]
	public class SoloAnimationOffsetTime : MonoBehaviour
	{
		private void OnEnable() {
			GetComponent<SoloAnimation>().NormalizedTime = UnityEngine.Random.Range(0f, 1f);
		}
	}
}
