// Stands in for UnityEngine.UI.Graphic, Image, RawImage, Shadow and Outline: they keep their colour, sprite and
// texture and draw nothing.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		private Color graphicColor = Color.white;

		public Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; }
		}

		// Nothing is rendered, so there is no material to render with.
		public virtual Material materialForRendering { get { return null; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Shadow : MonoBehaviour
	{
		private Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor
		{
			get { return shadowColor; }
			set { shadowColor = value; }
		}
	}

	public class Outline : Shadow
	{
	}
}
