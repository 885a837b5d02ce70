// The base of the tests: a reset engine, fresh save and StreamingAssets folders, the start's scene builders installed.
using System;
using System.IO;
using System.Reflection;
using FMOD.Studio;
using FMODUnity;
using Rewired;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir;

	protected GameTest()
	{
		Engine.Reset();
		// saveEnded is static: drop the handlers of the GameSavers of earlier tests (the game has one for good).
		typeof(PixelCrushers.SaveSystem).GetField("saveEnded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		saveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		Application.SetPersistentDataPath(saveDir);
		Application.SetStreamingAssetsPath(Path.Combine(saveDir, "StreamingAssets"));
		Scenes.Install();
	}

	// Builds the Launch scene and runs frames until the title menu shows.
	protected void BootToTitle()
	{
		Assert.True(Scenes.BootToTitle(), "the title did not show");
	}

	// From the title, starts a new game on slot 0 and runs frames until the Field scene and its map are loaded.
	protected void StartNewGameToField()
	{
		BootToTitle();
		Assert.True(TitleScene.StartGame(0), "the field did not load");
	}

	// The last instance of the FMOD event, and whether it plays (started, not stopped nor paused).
	protected static RuntimeManager.InstanceRecord Music(string path)
	{
		return RuntimeManager.Instances.FindLast(i => i.Path == path);
	}

	protected static bool Playing(string path)
	{
		RuntimeManager.InstanceRecord r = Music(path);
		return r != null && r.State != PLAYBACK_STATE.STOPPED && !r.Paused;
	}

	// Presses an action on Rewired's player 0 (with an axis sign for UIVertical/UIHorizontal) and runs frames.
	protected static void Press(string action, float axis = 0f, int frames = 30)
	{
		Player player = ReInput.players.GetPlayer(0);
		if (axis != 0f)
			player.SetAxis(action, axis);
		player.Press(action);
		Engine.RunFrames(frames);
	}

	// Stands the player beside the named usable of the Town map, presses Interact and runs frames.
	protected static void Use(string name)
	{
		GameObject.FindWithTag("Player").transform.position = GameObject.Find("Town/" + name).transform.position - new Vector3(0.5f, 0f, 0f);
		Engine.RunFrames(5);
		Press("Interact", 0f, 10);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
