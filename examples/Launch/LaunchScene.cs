// The start: the Launch scene (the build's first scene): LaunchInit with its loading Animator and the launch camera.
using Launch;
using UnityEngine;

public static class LaunchScene
{
	public static LaunchInit Build()
	{
		GameObject go = global::Build.Object("LaunchInit");
		LaunchInit init = go.AddComponent<LaunchInit>();
		init.loadingPidge = global::Build.Child<Animator>("LoadingPidge", go.transform);
		init.loadingPidge.gameObject.SetActive(true);
		GameObject cam = global::Build.Object("LaunchCamera", go.transform, typeof(Camera));
		cam.SetActive(true);
		init.launchCamera = cam;
		go.SetActive(true);
		return init;
	}
}
