// Stands in for namespace Unity.Collections, which src/ only imports (a dev tool); nothing from it is used.
namespace Unity.Collections
{
	public struct NativeArray<T> where T : struct
	{
	}
}
