// Stands in for UnityEngine.U2D.SpriteShapeRenderer: a renderer that keeps its colour and mask interaction.
namespace UnityEngine.U2D
{
	public class SpriteShapeRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }
	}
}
