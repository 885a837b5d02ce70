// Stands in for namespace UnityEngine.Playables, which src/ only imports (GigsUI); nothing from it is used.
namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour
	{
	}
}
