// Stands in for DOTween (namespace DG.Tweening): the game only imports its namespace, which must exist.
namespace DG.Tweening
{
	internal static class NamespaceMarker
	{
	}
}
