// Stands in for UnityEngine.Renderer, SpriteRenderer, SpriteMask and SpriteMaskInteraction: they keep their
// sorting, colour and mask values and draw nothing.
namespace UnityEngine
{
	public enum SpriteMaskInteraction
	{
		None,
		VisibleInsideMask,
		VisibleOutsideMask
	}

	public class Renderer : Component
	{
		Material ownMaterial;

		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }

		// A name missing from the project's sorting layers leaves the renderer on Default, as in Unity.
		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(sortingLayerID); }
			set { sortingLayerID = SortingLayer.NameToID(value); }
		}

		// Placeholder art has unit size, centred on the object.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.one); }
		}

		// Unity gives each renderer its own copy of the material on first use.
		public Material material
		{
			get
			{
				if (ownMaterial == null)
					ownMaterial = new Material();
				return ownMaterial;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public class SpriteMask : Renderer
	{
		public int frontSortingLayerID { get; set; }
		public int backSortingLayerID { get; set; }
		public int frontSortingOrder { get; set; }
	}
}
