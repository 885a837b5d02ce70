/*
 * On Start, pairs each entry's weight with its GameObject, passes the pairs to
 * MathHelper.SelectRandomWithWeights and activates the object it returns.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Global
{
	public class RandomActivator : MonoBehaviour
	{
		[Serializable]
		public class ActivateObject {
			public GameObject obj;
			public float weight = 1f;
		}

		public List<ActivateObject> activateObjects;

		void Start() {
			GameObject randObj = MathHelper.SelectRandomWithWeights(
				activateObjects.ConvertAll(data => new Pair<float, GameObject>(data.weight, data.obj))
			);
			randObj.SetActive(true);
		}
	}
}
