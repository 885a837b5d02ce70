// Stands in for UnityEngine.Debug: the log goes to standard error so the start's standard output stays clean.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		// A release player build, as the game ships.
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		// As in Unity, asserts are compiled only where UNITY_ASSERTIONS is defined (development builds).
		[Conditional("UNITY_ASSERTIONS")]
		public static void Assert(bool condition, object message)
		{
			if (!condition)
				LogError("Assertion failed: " + message);
		}
	}
}
