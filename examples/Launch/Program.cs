// The start: plays the Unity player's part (and the scene files'). It boots to the title, prints what the player
// sees, then reads action names from standard input (one a line, e.g. "Submit" or "UIVertical -1"), presses each
// on Rewired's player 0, runs frames and prints again. End of input (or the game quitting) ends it.
using System;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;

public static class Program
{
	const int FramesPerAction = 30;

	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(".")), "launch-data");
		Directory.CreateDirectory(data);
		Application.SetPersistentDataPath(data);
		// The build's StreamingAssets: the fast-travel screenshots of the maps (blank placeholders).
		string screenshots = Path.Combine(data, "StreamingAssets", "FastTravel");
		Directory.CreateDirectory(screenshots);
		foreach (string map in new[] { "Town", "Beach" })
			File.WriteAllBytes(Path.Combine(screenshots, map + ".png"), new byte[0]);
		Application.SetStreamingAssetsPath(Path.GetDirectoryName(screenshots));
		if (!Scenes.BootToTitle())
			Console.WriteLine("(the title did not show)");
		Console.Write(ScreenPrinter.Print());
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null)
		{
			string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				continue;
			Player player = ReInput.players.GetPlayer(0);
			if (parts.Length > 1)
				player.SetAxis(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
			player.Press(parts[0]);
			Engine.RunFrames(FramesPerAction);
			Engine.RunUntil(TitleScene.Settled, 1200);
			Console.WriteLine("> " + line.Trim());
			Console.Write(ScreenPrinter.Print());
		}
		if (Engine.Quitting)
			Console.WriteLine("(the game quit)");
		return 0;
	}
}
