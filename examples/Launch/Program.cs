// The start: plays the Unity player's part (and the scene files'). It boots to the title, prints what the player
// sees, then reads input from standard input, one a line: an action name (e.g. "Submit" or "UIVertical -1") that
// it presses on Rewired's player 0, "key BackQuote" (a keyboard key), "hold Skip" / "release Skip" (an action
// held over the lines between), "click DevMenu/AddAllInventory" (a mouse click on a UI object, with a value for
// a slider or a dropdown: "click Bops 5000"), "wait" (no input). It runs frames after each line and prints
// again. End of input (or the game quitting) ends it.
using System;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const int FramesPerAction = 30;

	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(".")), "launch-data");
		Directory.CreateDirectory(data);
		Application.SetPersistentDataPath(data);
		Application.SetStreamingAssetsPath(Path.Combine(data, "StreamingAssets"));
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
			KeyCode key;
			Selectable target = null;
			string note = null;
			if (parts[0] == "key" && parts.Length > 1 && Enum.TryParse(parts[1], out key))
				Input.PressKey(key);
			else if ((parts[0] == "hold" || parts[0] == "release") && parts.Length > 1)
				player.SetButton(parts[1], parts[0] == "hold");
			else if (parts[0] == "click" && parts.Length > 1 && (target = Find(parts[1])) != null)
			{
				CommonObjects.GetInputModule().Click(target.gameObject, parts.Length > 2 ? string.Join(" ", parts, 2, parts.Length - 2) : null);
				if (!CommonObjects.GetInputModule().allowMouseInput)
					note = "(mouse input is off)";
			}
			else if (parts[0] == "key" || parts[0] == "click")
				note = "(no " + line.Trim() + ")";
			else if (parts[0] != "wait")
			{
				if (parts.Length > 1)
					player.SetAxis(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
				player.Press(parts[0]);
			}
			Engine.RunFrames(FramesPerAction);
			Engine.RunUntil(TitleScene.Settled, 1200);
			Console.WriteLine("> " + line.Trim());
			if (note != null)
				Console.WriteLine(note);
			Console.Write(ScreenPrinter.Print());
		}
		if (Engine.Quitting)
			Console.WriteLine("(the game quit)");
		return 0;
	}

	// The active UI object named by the path's last part, below objects named by its other parts (in that order,
	// not necessarily its parents): "DevMenu/AddAllInventory", "Party2/Button".
	static Selectable Find(string path)
	{
		string[] names = path.Split('/');
		foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
		{
			int i = names.Length - 1;
			if (s.name != names[i])
				continue;
			for (Transform t = s.transform.parent; t != null && i > 0; t = t.parent)
				if (t.name == names[i - 1])
					i--;
			if (i == 0)
				return s;
		}
		return null;
	}
}
