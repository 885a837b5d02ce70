// Stands in for namespace UnityEngine.Assertions, which src/ only imports (dev tools); nothing from it is used.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
