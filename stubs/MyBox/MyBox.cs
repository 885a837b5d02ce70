// Stands in for the MyBox package: the game only imports its namespace, which must exist.
namespace MyBox
{
	internal static class NamespaceMarker
	{
	}
}
