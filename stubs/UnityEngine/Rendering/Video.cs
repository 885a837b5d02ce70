// Stands in for UnityEngine.Video.VideoClip and VideoPlayer: the clip is a blank placeholder; the player keeps its clip and target.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
		public RenderTexture targetTexture { get; set; }
	}
}
