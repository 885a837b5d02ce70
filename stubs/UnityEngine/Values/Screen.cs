// Stands in for UnityEngine.Screen, Resolution, FullScreenMode, QualitySettings, Cursor and CursorLockMode:
// the display settings are kept as values; no window exists.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public enum FullScreenMode
	{
		ExclusiveFullScreen,
		FullScreenWindow,
		MaximizedWindow,
		Windowed
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed list in this stub; Unity lists the modes that the display supports.
		/// </summary>
		static readonly Resolution[] supported = new Resolution[]
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
			new Resolution { width = 2560, height = 1440 }
		};

		static Resolution current = new Resolution { width = 1920, height = 1080 };

		public static Resolution[] resolutions
		{
			get { return (Resolution[])supported.Clone(); }
		}

		public static Resolution currentResolution
		{
			get { return current; }
		}

		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

		public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
		{
			// Changes currentResolution at once here; in Unity currentResolution is the display's,
			// and in windowed mode stays the desktop's.
			current = new Resolution { width = width, height = height };
			fullScreenMode = fullscreenMode;
		}

		// Stand-in only: back to the start-up display settings (for the engine reset between tests).
		internal static void Reset()
		{
			current = new Resolution { width = 1920, height = 1080 };
			fullScreenMode = FullScreenMode.FullScreenWindow;
			QualitySettings.level = 1;
			QualitySettings.vSyncCount = 1;
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public static class QualitySettings
	{
		static readonly string[] levelNames = new string[] { "Low", "Medium", "High" };
		internal static int level = 1;

		public static string[] names
		{
			get { return (string[])levelNames.Clone(); }
		}

		public static int vSyncCount { get; set; } = 1;

		public static void SetQualityLevel(int index)
		{
			level = index;
		}
	}

	public enum CursorLockMode
	{
		None,
		Locked,
		Confined
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
