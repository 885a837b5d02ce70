/*
 * Sets a renderer's sorting order, and its sorting group's order if one is present, from its world
 * y plus YOffset, so that lower objects draw in front. The order is recalculated in every Update
 * and while the object is selected in the editor.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Global
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Renderer))]
	public class GraphicalPriority : MonoBehaviour
	{
		public float YOffset;
		private Renderer thisRenderer;
		private SortingGroup group;

		private void Awake()
		{
			thisRenderer = GetComponent<Renderer>();
			group = GetComponent<SortingGroup>();
			Update();
		}

		private void SetSortingGroupOrder()
		{
			if (group != null)
				group.sortingOrder = CalculateSortingOrder();
		}
		public void Update()
		{
			thisRenderer.sortingOrder = CalculateSortingOrder();
			SetSortingGroupOrder();
		}
		private int CalculateSortingOrder()
		{
			// Two decimal places of y are kept and the sign is flipped: y 1.2 with offset 0.3
			// gives 150, so the order is -150.
			return Mathf.RoundToInt((transform.position.y + YOffset) * 100f) * -1;
		}
		private void OnDrawGizmosSelected()
		{
			Renderer thisRend = this.GetComponent<Renderer>();
			Vector3 lineStart = new Vector3(thisRend.bounds.min.x, this.transform.position.y + YOffset, 1f);
			Vector3 lineEnd = lineStart;
			lineEnd.x = thisRend.bounds.max.x;
			Gizmos.DrawLine(lineStart, lineEnd);

			//This exists so that the sorting order will re-calculate if the y-position changes via editor.  The Update function only executes while runtime.
			GetComponent<Renderer>().sortingOrder = CalculateSortingOrder();
			SetSortingGroupOrder();
		}
		public void SetYOffset(string newYOffset)
		{
			try
			{
				// On an invalid string the error is logged and YOffset keeps its old value.
				YOffset = System.Convert.ToSingle(newYOffset);
			}
			catch
			{
				Debug.LogError("Invalid parameter for SetYOffset on object " + this.gameObject.name);
			}
		}
	}
}
