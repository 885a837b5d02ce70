/*
 * Re-layers any entity with canLayerChange set that enters this trigger. It applies the configured
 * physics layer and sorting layer to the entity and its children, and a blank field leaves that
 * layer unchanged.
 */
using UnityEngine;

namespace Field
{
	public class LayerChange : MonoBehaviour
	{
		[Tooltip("Layer to move to, blank = DO NOT CHANGE")]
		[SerializeField]
		private string layer;
		[Tooltip("Sorting Layer to move to, blank = DO NOT CHANGE")]
		[SerializeField]
		private string sortingLayer;

		private void OnTriggerEnter2D(Collider2D collision)
		{
			var entity = collision.GetComponent<FieldEntity>();
			if (entity != null && entity.canLayerChange)
			{
				var obj = collision.gameObject;

				if (!string.IsNullOrEmpty(layer))
				{
					obj.SetLayerChildren(layer);
				}

				if (!string.IsNullOrEmpty(sortingLayer))
				{
					obj.SetSortingLayerChildren(sortingLayer);
				}
			}
		}
	}
}
