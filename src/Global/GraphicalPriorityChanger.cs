/*
 * When a collider with the accepted tag enters this trigger, sets the referenced
 * GraphicalPriority's YOffset and, if that object is active in the hierarchy, calls its Update at
 * once instead of waiting for the next frame.
 */
using UnityEngine;

namespace Global
{
	public class GraphicalPriorityChanger : MonoBehaviour
	{
        [Tooltip("Only this tag will trigger the change.")]
		[SerializeField] string acceptedTag;
        [SerializeField] GraphicalPriority prio;
        [Tooltip("The Y Offset value to set the Graphical Priority component to upon trigger enter.")]
        [SerializeField] float newYOffset;

        private void OnTriggerEnter2D(Collider2D collision)
        {
	        if (collision.CompareTag(acceptedTag)) {
                prio.YOffset = newYOffset;
                if (prio.gameObject.activeInHierarchy) {
                	prio.Update();
                }
			}
        }
    }
}
