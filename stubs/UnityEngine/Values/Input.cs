// Stands in for UnityEngine.Input and KeyCode: the keyboard that the dev menu reads (the game's input is Rewired).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		BackQuote = 96
	}

	public static class Input
	{
		// Keys pressed by the start or a test, with the frame they are down in (-1 until first read).
		static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

		// Stand-in only: presses a key; GetKeyDown reports it during the frame that first reads it.
		public static void PressKey(KeyCode key)
		{
			pressed[key] = -1;
		}

		// Stand-in only: forgets the pressed keys (for the engine reset between tests).
		internal static void Reset()
		{
			pressed.Clear();
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			if (!pressed.TryGetValue(key, out frame))
				return false;
			if (frame == -1)
			{
				pressed[key] = Time.frameCount;
				return true;
			}
			if (frame == Time.frameCount)
				return true;
			pressed.Remove(key);
			return false;
		}
	}
}
