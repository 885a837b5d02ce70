// Stands in for UnityEngine.UI.ScrollRect: the content it scrolls and the vertical position, kept; nothing scrolls.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}
}
