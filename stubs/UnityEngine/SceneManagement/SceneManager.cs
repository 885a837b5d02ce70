// Stands in for UnityEngine.SceneManagement: scenes are loaded empty and raise sceneLoaded, whose handlers build them.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	internal sealed class SceneData
	{
		internal string name;
		internal bool loaded;
		internal int handle;
	}

	public struct Scene
	{
		readonly SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		internal SceneData Data { get { return data; } }
		public string name { get { return data == null ? null : data.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.transform.parentTransform == null && go.sceneData == data)
					roots.Add(go);
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<Action> pending = new List<Action>();
		static SceneData active;
		static SceneData building;
		static int nextHandle;
		internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true, handle = -1 };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			ResetState();
		}

		internal static SceneData ActiveSceneData { get { return building ?? active; } }

		internal static void ResetState()
		{
			sceneLoaded = null;
			scenes.Clear();
			pending.Clear();
			building = null;
			nextHandle = 1;
			active = new SceneData { name = "", loaded = true, handle = nextHandle++ };
			scenes.Add(active);
		}

		public static int sceneCount { get { return scenes.Count; } }

		public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in scenes)
				if (s.name == name)
					return new Scene(s);
			return new Scene(null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			// Any name loads here, as an empty scene, at the start of the next frame; Unity fails
			// for a scene that is not in the build.
			AsyncOperation op = new AsyncOperation();
			pending.Add(() => {
				Load(sceneName, mode);
				op.Finish();
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// Only a scene that is not loaded gives null here; Unity also refuses to unload the
			// last loaded scene, which this stub unloads, leaving no active scene.
			if (!scene.isLoaded)
				return null;
			AsyncOperation op = new AsyncOperation();
			pending.Add(() => {
				Unload(scene.Data);
				op.Finish();
			});
			return op;
		}

		// Runs an action at the start of the next frame, with the scene loads (used by Addressables).
		internal static void Defer(Action a)
		{
			pending.Add(a);
		}

		// Runs the loads and unloads asked for since the last frame (called at the start of each frame).
		internal static void RunPending()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now)
			{
				try { a(); }
				catch (Exception e) { Engine.ReportError(e); }
			}
		}

		internal static Scene Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in scenes.ToArray())
					Unload(s);
			SceneData data = new SceneData { name = sceneName, loaded = true, handle = nextHandle++ };
			scenes.Add(data);
			if (mode == LoadSceneMode.Single || active == null)
				active = data;
			Scene scene = new Scene(data);
			SceneData before = building;
			building = data;
			try
			{
				sceneLoaded?.Invoke(scene, mode);
			}
			finally
			{
				building = before;
			}
			return scene;
		}

		internal static void Unload(SceneData data)
		{
			if (!data.loaded)
				return;
			foreach (GameObject go in new Scene(data).GetRootGameObjects())
				Engine.DestroyNow(go);
			data.loaded = false;
			scenes.Remove(data);
			if (active == data)
				active = scenes.Count > 0 ? scenes[0] : null;
		}
	}
}
