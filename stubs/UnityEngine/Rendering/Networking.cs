// Stands in for namespace UnityEngine.Networking, which src/ only imports (dev tools and the dev menu); nothing from it is used.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
