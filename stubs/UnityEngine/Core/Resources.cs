// Stands in for UnityEngine.Resources: art is a blank placeholder named by its path.
namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)AddressableAssets.Addressables.Load(path, typeof(T));
		}
	}
}
