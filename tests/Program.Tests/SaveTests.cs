// Saving, loading, map change, restart and play time, through GameSaver and the Save System of the start's
// Global scene.
using System.Collections.Generic;
using System.IO;
using Core;
using Global;
using PixelCrushers.DialogueSystem;
using Saving;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Drives the save system end to end: each test boots the start's scenes, changes party, inventory,
/// Dialogue System variables or play time, saves through the Global scene's GameSaver, then loads,
/// restarts or quits and checks what comes back. The static properties read the Party, Inventory
/// and GameSaver afresh on each use, so a quit to title, which remakes the core objects, is picked
/// up. Slot files land in the test's own save folder under names the tests check, such as save1.dat
/// for an autosave and saevasave0.dat for a hand save. Map loads are awaited by a sequence that
/// flips a Lua variable when MapDoneLoading is sent.
/// </summary>
public class SaveTests : GameTest
{
	static Party Party { get { return CommonObjects.GetParty(); } }
	static Inventory Inventory { get { return CommonObjects.GetInventory(); } }
	static GameSaver Saver { get { return CommonObjects.GetGlobal().gameSaver; } }

	/// <summary>
	/// Collects the names of every scene loaded at once, by index, so a test can wait for one
	/// additively loaded scene among the rest.
	/// </summary>
	static List<string> LoadedScenes()
	{
		List<string> names = new List<string>();
		for (int i = 0; i < SceneManager.sceneCount; i++)
			names.Add(SceneManager.GetSceneAt(i).name);
		return names;
	}

	// A sequence that waits for the next "MapDoneLoading" sequencer message (after the first map's own message).
	static void ListenForMapDone()
	{
		// The two frames let the first map's own MapDoneLoading pass before the sequence starts
		// listening, and clearing the flag means only a later message can set it.
		Engine.RunFrames(2);
		DialogueLua.SetVariable("PartyTest.MapDone", false);
		DialogueManager.PlaySequence("SetVariable(PartyTest.MapDone, true)@Message(MapDoneLoading)");
	}

	static bool MapDone()
	{
		// Returns false if the message has not come within 1200 frames, so a missing message fails
		// the assertion rather than hanging.
		return Engine.RunUntil(() => DialogueLua.GetVariable("PartyTest.MapDone").AsBool, 1200);
	}

	[Fact]
	public void SavedSlotLoadsBackPartyGearInventoryVariablesAndPlayTime()
	{
		BootToTitle();
		PartyCharacter faye = Party.allChars[0];
		Party.Join("Ian");
		Party.ChangeMoney(123);
		Inventory.AddItem("Patch Toughen");
		Inventory.AddItem("Patch Amp");
		faye.Equip(0, DialogueManager.MasterDatabase.GetItem("Patch Toughen"));
		Party.playTime = 3720;
		DialogueLua.SetVariable("Door.KickTotal", 7);
		Saver.slot = 1;
		// SaveGame writes under the autosave prefix, so its file is save1.dat and its info is read
		// back with AUTOSAVE_PREFIX; 3720 seconds shows as 62 minutes, "01:02".
		Saver.SaveGame();
		Assert.True(File.Exists(Path.Combine(saveDir, "save1.dat")));
		MetaInfoSaver.DataNew info = Saver.metaInfoSaver.Load(GameSaver.AUTOSAVE_PREFIX, 1);
		Assert.True(info.hasFile);
		Assert.Equal("01:02", info.data.playTime);
		Assert.Equal(2, info.data.fayeClass);
		Assert.Equal(-1, info.data.briffClass);

		// Every saved value is changed here, so each assertion after the load can only pass if the
		// load restored it.
		Party.ChangeMoney(-123);
		Party.FayeOnly();
		Inventory.RemoveItem("Patch Toughen");
		faye.Equip(0, DialogueManager.MasterDatabase.GetItem("Patch Amp"));
		Party.playTime = 0;
		DialogueLua.SetVariable("Door.KickTotal", 0);

		Saver.LoadLastGameAtSlot(1);
		Assert.Equal(123, Party.money);
		Assert.Equal(new[] { "Faye", "Ian" }, Party.Chars.ConvertAll(c => c.name));
		Assert.True(Inventory.HasItem("Patch Toughen"));
		Assert.Equal("Patch Toughen", faye.EquippedPatches[0].Name);
		Assert.Equal(70, faye.CombatantRef.Current.MaxLife);
		Assert.Equal(7, DialogueLua.GetVariable("Door.KickTotal").AsInt);
		Assert.Equal(3720, Party.playTime);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuitToTitleRemakesTheCoreObjects()
	{
		StartNewGameToField();
		CoreInit oldCore = CommonObjects.GetGlobal().core;
		Party.ChangeMoney(50);
		Inventory.AddItem("Beat Snare");
		Inventory.AddItem("Beat Snare II");
		Assert.Equal(2, Galaxy.Api.GalaxyInstance.StatValues["STAT_BEATS_COLLECTED"]);
		Saver.QuitToTitle();
		Assert.True(Engine.RunUntil(() => LoadedScenes().Contains("TitleScreen") && TitleScene.Shown() && Party.Chars != null, 600));
		Assert.NotSame(oldCore, CommonObjects.GetGlobal().core);
		Assert.Equal(0, Party.money);
		Assert.Equal(new[] { "Faye" }, Party.Chars.ConvertAll(c => c.name));
		Assert.False(Inventory.HasItem("Beat Snare"));
		Inventory.AddItem("Beat Snare");
		// The stat counts one after quitting, so it follows the fresh inventory, not the two beats
		// added before.
		Assert.Equal(1, Galaxy.Api.GalaxyInstance.StatValues["STAT_BEATS_COLLECTED"]);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RestartAndLoadGameAtSlotLoadsTheNewestFile()
	{
		StartNewGameToField();
		// The tape deck saves by hand; the warp to the beach autosaves once the beach is loaded.
		Party.ChangeMoney(77);
		Use("Tape Deck");
		Assert.True(File.Exists(Path.Combine(saveDir, "saevasave0.dat")));
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 300));
		Party.ChangeMoney(11);
		CommonObjects.GetFieldPlayer().transform.position = GameObject.Find("Town/ToBeach").transform.position;
		Assert.True(Engine.RunUntil(() => LoadedScenes().Contains("Beach") && !DialogueManager.isConversationActive, 900), "no warp");
		Assert.True(File.Exists(Path.Combine(saveDir, "save0.dat")));
		Assert.Equal("[Area] Beach", Saver.metaInfoSaver.Load(GameSaver.AUTOSAVE_PREFIX, 0).data.areaEntityName);
		Party.ChangeMoney(100);
		ListenForMapDone();
		// The slot's newest file is the beach autosave, taken with 77 + 11 = 88, so the 100 added
		// after it is lost and money reads 88.
		Saver.RestartAndLoadGameAtSlot(Saver.slot);
		Assert.True(MapDone(), "MapDoneLoading was not sent");
		Assert.Equal(88, Party.money);
		Assert.Contains("Beach", LoadedScenes());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayTimerAddsRealTimeWhileActive()
	{
		StartNewGameToField();
		double start = Party.playTime;
		Engine.RunFrames(60);
		// Sixty frames are expected to add one second of play time, checked to two decimal places.
		Assert.Equal(1.0, Party.playTime - start, 2);
		Party.playTime = 3725;
		PlayTimer timer = CommonObjects.GetGlobal().playTimer;
		// 3725 seconds is 1 hour, 2 minutes and 5 seconds; the short form drops the seconds.
		Assert.Equal("01:02:05", timer.GetPlaytimeString(true).ToString());
		Assert.Equal("01:02", timer.GetPlaytimeString().ToString());
		// A load with no destination loads nothing and leaves the timer running.
		Saver.LoadScene("");
		Assert.True(timer.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	// Rule: the order of a slot's files, newest first, for a slot other than the GameSaver's own.
	[Fact]
	public void SaveOrderListsTheNewestFileFirst()
	{
		BootToTitle();
		Saver.slot = 0;
		Saver.SaveGameAtSlot(GameSaver.AUTOSAVE_PREFIX, 2);
		// Slot 2 is saved while the GameSaver's own slot stays 0, so slot 0 has no files and its
		// order is empty.
		Assert.Equal(new[] { "" }, Saver.GetPrefixesInOrder(2));
		Saver.SaveGameAtSlot(GameSaver.MANUAL_SAVE_PREFIX, 2);
		Assert.Equal(new[] { "saeva", "" }, Saver.GetPrefixesInOrder(2));
		Saver.LoadFromSlot(GameSaver.AUTOSAVE_PREFIX, 2);
		// Loading the autosave moves its empty prefix back to the front, so a load counts as
		// newest as well as a save.
		Assert.Equal(new[] { "", "saeva" }, Saver.GetPrefixesInOrder(2));
		Assert.Empty(Saver.GetPrefixesInOrder(0));
	}

	// Rule: a slot's info file read with keys missing, in the older serialized form, unreadable, or absent.
	[Fact]
	public void SlotInfoReadsMissingKeysAsAnEmptySlot()
	{
		BootToTitle();
		MetaInfoSaver meta = Saver.metaInfoSaver;
		File.WriteAllText(Path.Combine(saveDir, "saveinfo3.dat"), "[Info]\nLevel=7\nHasFile=True\nSaveOrder=x\n");
		MetaInfoSaver.DataNew partial = meta.Load("", 3);
		Assert.Equal(7, partial.data.bandLevel);
		Assert.True(partial.hasFile);
		// SaveOrder=x is not a number and reads as 0, while keys that are absent take defaults,
		// such as -1 for fayeClass.
		Assert.Equal(0, partial.saveOrder);
		Assert.Equal(-1, partial.data.fayeClass);
		Assert.Equal("BlankTape", partial.data.musicTrack);

		File.WriteAllText(Path.Combine(saveDir, "saveinfo4.dat"), "{\"areaEntityName\":\"[Area] Town\",\"bandLevel\":4}");
		MetaInfoSaver.DataNew old = meta.Load("", 4);
		Assert.True(old.hasFile);
		Assert.Equal(4, old.data.bandLevel);
		// The older JSON form still loads, and the file is then rewritten in the [Info] form.
		Assert.Contains("[Info]", File.ReadAllText(Path.Combine(saveDir, "saveinfo4.dat")));

		File.WriteAllText(Path.Combine(saveDir, "saveinfo5.dat"), "not a save");
		// Text in neither form reads as no file, the same as slot 6, which has no info file and
		// gets the new-game defaults.
		Assert.False(meta.Load("", 5).hasFile);
		Assert.False(meta.Load("", 6).hasFile);
		Assert.Equal(1, meta.Load("", 6).data.bandLevel);
		Assert.Equal("New Game", meta.Load("", 6).data.areaEntityName);
	}
}
