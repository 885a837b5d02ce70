// Stands in for UnityEngine.Time and UnityEngine.Application: the frame clock and the player's paths and quit.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static float scaledDelta;
		internal static float unscaledDelta;
		internal static double timeNow;
		internal static double unscaledNow;
		internal static double fixedNow;
		internal static bool inFixedStep;
		internal static int frames;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float time { get { return inFixedStep ? (float)fixedNow : (float)timeNow; } }
		public static float unscaledTime { get { return (float)unscaledNow; } }
		public static double realtimeSinceStartupAsDouble { get { return unscaledNow; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Application
	{
		/// <summary>
		/// The persistent folder here sits under the system temp directory, and each read of
		/// persistentDataPath creates it, unlike Unity's per-platform player folder.
		/// </summary>
		static string persistentPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "player-data");
		static string streamingPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static string persistentDataPath
		{
			get
			{
				System.IO.Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
		}
		public static string streamingAssetsPath { get { return streamingPath; } }
		/// <summary>
		/// In this stub isEditor is always false and isPlaying always true, whatever runs the code.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";

		// Stand-in only: the start and the tests choose the player's folders.
		public static void SetPersistentDataPath(string path) { persistentPath = path; }
		public static void SetStreamingAssetsPath(string path) { streamingPath = path; }

		public static void Quit()
		{
			if (Engine.Quitting)
				return;
			Engine.Quitting = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
	}
}
