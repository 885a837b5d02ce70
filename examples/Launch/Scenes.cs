// The start: answers the scene loads by building the scenes' objects, as the scene files would hold them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	// Subscribes the scene builders to SceneManager.sceneLoaded (after Engine.Reset, which clears handlers).
	public static void Install()
	{
		SceneManager.sceneLoaded += (scene, mode) => Dispatch(scene.name);
	}

	static void Dispatch(string name)
	{
		switch (name)
		{
			case "Global": GlobalScene.Build(); break;
			case "TitleScreen": TitleScene.Build(); break;
			case "Field": FieldScene.Build(); break;
			case "Combat": CombatScene.Build(); break;
			default: MapScenes.Build(name); break;
		}
	}

	// Resets the engine, installs the builders, sets the project's physics settings (the layer collision matrix: the
	// outside's Default layer ignores the houses' Indoor layer) and builds the Launch scene (the first scene of the build).
	public static void Boot()
	{
		Engine.Reset();
		Install();
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Indoor"));
		LaunchScene.Build();
	}

	// Boots and runs frames until the title screen's first menu shows; returns whether it did.
	public static bool BootToTitle()
	{
		Boot();
		return Engine.RunUntil(TitleScene.Shown, 600);
	}

	// A file of the game's data: Data/ beside the running program (copied from src/Data), or src/Data above it.
	public static string DataPath(string file)
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			foreach (string p in new[] { Path.Combine(d.FullName, "Data", file), Path.Combine(d.FullName, "src", "Data", file) })
				if (File.Exists(p))
					return p;
		throw new FileNotFoundException(file);
	}
}
