// Stands in for UnityEngine.Canvas and CanvasGroup: UI containers that keep their values and draw nothing.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
