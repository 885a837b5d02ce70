// The start and the title screen's jobs: boot to the title, save slots, starting a game, deleting a save,
// options, quit and the version label.
using System.IO;
using Core;
using Global;
using PixelCrushers.DialogueSystem;
using Saving;
using TitleScreen;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Runs the boot and the title screen through simulated input. The tests check the core objects set
/// up at boot, how save slots are drawn from files in saveDir, starting from an empty or a saved
/// slot, deleting a slot, the options menu with its config.ini, and quitting. Tests that need saved
/// slots call WriteSave before BootToTitle, so the title reads those files when it starts.
/// Navigation uses Submit, Cancel, MainMenu and UIVertical presses, and Selected reports what the
/// event system has selected after each step.
/// </summary>
public class TitleTests : GameTest
{
	// A save of slot 0 as the game writes it: the save file (party and Lua records) and the INI info file.
	void WriteSave(string prefix, int saveOrder, string warp = "Beach@FromTown")
	{
		// A fixed party record with 250 money, level 3 and Faye and Ian in the party, the values
		// the load test expects afterwards.
		string party = "{\"money\":250,\"experience\":0,\"nextLevelEXP\":0,\"level\":3,\"stock\":2,\"stockMaximum\":3,\"patchSlotAmount\":1,\"playTime\":4980,\"chars\":[\"Faye\",\"Ian\"]}";
		string lua = "Variable[\"Common.LastWarpDestination\"] = \"" + warp + "\"; ";
		// The party and Lua records are JSON strings nested inside the save JSON, so each one is
		// serialized again to become an escaped string value.
		string save = "{\"version\":0,\"sceneName\":\"Beach\",\"records\":{\"Party\":" + System.Text.Json.JsonSerializer.Serialize(party)
			+ ",\"Save System\":" + System.Text.Json.JsonSerializer.Serialize(lua) + "}}";
		File.WriteAllText(Path.Combine(saveDir, prefix + "save0.dat"), save);
		// The title draws a slot from this info file: the area, playtime 01:23 and level 3.
		// SaveOrder ranks the two files of a slot, and the higher value shows as the newest.
		File.WriteAllText(Path.Combine(saveDir, prefix + "saveinfo0.dat"), "[Info]\nArea=[Area] Beach\nPlaytime=01:23\nLevel=3\nMainGig=0\n"
			+ "MusicTrack=BlankTape\nFayeClass=2\nIanClass=2\nBriffClass=-1\nHasFile=True\nSaveOrder=" + saveOrder + "\n");
	}

	/// <summary>
	/// Reads the text of a LoadGameFile's TextMeshPro field by field name.
	/// </summary>
	static string Text(LoadGameFile file, string field)
	{
		return global::Build.Get<TextMeshProUGUI>(file, field).text;
	}

	static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

	[Fact]
	public void BootShowsTheTitleWithTheCoreSetUp()
	{
		BootToTitle();

		Party party = CommonObjects.GetParty();
		Assert.Equal("Faye", party.ActiveChar().name);
		Assert.Equal("Well-toned", party.ActiveClass());
		Assert.Equal("Empty Slot", CommonObjects.GetInventory().EmptySlotItem.Name);
		// Life at boot is 50 plus 10 per party level.
		Assert.Equal(50 + 10 * party.level, party.ActiveChar().CombatantRef.CurrentLife);
		Actor faye = DialogueManager.MasterDatabase.GetActor("Faye");
		Assert.Equal("Faye_2", faye.portrait.sprite.name);
		// VariableCondition receives the name of a variable whose value is itself a variable name,
		// and it must return true.
		DialogueLua.SetVariable("Common.CurrentArea", "Common.CanClassChange");
		Assert.True(Lua.Run("return VariableCondition(\"Common.CurrentArea\")").AsBool);
		Assert.Equal("Play", Selected.name);
		Assert.Equal("v" + Application.version, TitleScene.Version.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SaveSlotsShowTheirTapesNewestFirst()
	{
		// The manual save has SaveOrder 1 and the autosave 0, so the manual file is newest and
		// comes first on tape 0.
		WriteSave(GameSaver.MANUAL_SAVE_PREFIX, 1);
		WriteSave(GameSaver.AUTOSAVE_PREFIX, 0);
		BootToTitle();
		Press("Submit");

		LoadGameFile newest = TitleScene.Tapes[0].files[0];
		Assert.Equal(newest.gameObject, Selected);
		Assert.Equal("Beach", Text(newest, "areaName"));
		Assert.Equal("01:23", Text(newest, "playTime"));
		// The level is shown padded to two digits.
		Assert.Equal("Lv. 03", Text(newest, "bandLevel"));
		Assert.True(newest.transform.Find("ManualSaveIcon").gameObject.activeSelf);
		Assert.True(TitleScene.Tapes[0].files[1].gameObject.activeSelf);
		// Slot 1 has no files, so it shows New Game with an empty playtime and hides its second
		// file.
		LoadGameFile empty = TitleScene.Tapes[1].files[0];
		Assert.Equal("New Game", Text(empty, "areaName"));
		Assert.Equal("", Text(empty, "playTime"));
		Assert.False(TitleScene.Tapes[1].files[1].gameObject.activeSelf);
		// Moving to the other tape of the slot swaps the tapes with the tape sound.
		Press("UIVertical", -1f);
		Assert.Equal(TitleScene.Tapes[0].files[1].gameObject, Selected);
		Assert.Contains(FMODUnity.RuntimeManager.OneShots, o => o.Path == "event:/UI/TapeUI");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartingOnAnEmptySlotLoadsTheFieldAndTheFirstMap()
	{
		StartNewGameToField();

		Assert.True(SceneManager.GetSceneByName("Town").isLoaded);
		Assert.False(SceneManager.GetSceneByName("TitleScreen").isLoaded);
		Assert.False(DialogueLua.GetVariable("Common.WarpAutosave").AsBool);
		Assert.Equal(1, CommonObjects.GetParty().level);
		// A new game writes no save0.dat.
		Assert.False(File.Exists(Path.Combine(saveDir, "save0.dat")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartingOnASavedSlotAppliesTheSaveAndLoadsItsMap()
	{
		// Here the autosave is the newest file, so one downward press selects the manual save
		// before Submit.
		WriteSave(GameSaver.AUTOSAVE_PREFIX, 1);
		WriteSave(GameSaver.MANUAL_SAVE_PREFIX, 0);
		BootToTitle();
		Press("Submit");
		Press("UIVertical", -1f);
		Press("Submit");
		Assert.True(Engine.RunUntil(TitleScene.FieldLoaded, 1200));

		Party party = CommonObjects.GetParty();
		Assert.Equal(250, party.money);
		Assert.Equal(3, party.level);
		Assert.Equal(new[] { "Faye", "Ian" }, party.Chars.ConvertAll(c => c.name));
		Assert.True(SceneManager.GetSceneByName("Beach").isLoaded);
		// The loaded file is now the newest of its slot.
		Assert.Equal(new[] { GameSaver.MANUAL_SAVE_PREFIX, GameSaver.AUTOSAVE_PREFIX }, CommonObjects.GetGlobal().gameSaver.GetPrefixesInOrder(0));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeletingASlotEmptiesBothFilesAndRedrawsTheTapes()
	{
		WriteSave(GameSaver.AUTOSAVE_PREFIX, 1);
		WriteSave(GameSaver.MANUAL_SAVE_PREFIX, 0);
		BootToTitle();
		Press("Submit");
		// MainMenu opens the delete prompt with No selected, and one downward press moves to the
		// other choice.
		Press("MainMenu");
		Assert.Equal("No", Selected.name);
		Press("UIVertical", -1f);
		Press("Submit");

		// Deleting empties both save files and marks the info file HasFile=False instead of
		// removing the files.
		Assert.Equal("", File.ReadAllText(Path.Combine(saveDir, "save0.dat")));
		Assert.Equal("", File.ReadAllText(Path.Combine(saveDir, "saevasave0.dat")));
		Assert.Contains("HasFile=False", File.ReadAllText(Path.Combine(saveDir, "saevasaveinfo0.dat")));
		Assert.Equal("New Game", Text(TitleScene.Tapes[0].files[0], "areaName"));
		Assert.False(TitleScene.Tapes[0].files[1].gameObject.activeSelf);
		Assert.False(TitleScene.Tapes[0].IsDeleteMenuOpen());
		Assert.Equal(TitleScene.Tapes[0].files[0].gameObject, Selected);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OptionsReadAndWriteTheConfigFile()
	{
		// The config starts with music at 40 and SFX at 60. The option three presses below
		// Fullscreen is toggled, and Cancel closes the menu.
		File.WriteAllText(Path.Combine(saveDir, "config.ini"), "[Volume]\nMusicVolume=40\nSFXVolume=60\n");
		BootToTitle();
		Press("UIVertical", -1f);
		Press("Submit");
		Assert.True(TitleScene.Config.gameObject.activeInHierarchy);
		Assert.Equal("Fullscreen", Selected.name);
		for (int i = 0; i < 3; i++)
			Press("UIVertical", -1f);
		Press("Submit");
		Press("Cancel");

		// A fullscreen change made outside the menu is noticed and saved.
		Screen.fullScreenMode = FullScreenMode.Windowed;
		Engine.RunFrames(1);
		Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

		ConfigSettings config = CommonObjects.GetGlobal().config;
		Assert.False(config.borderless);
		Assert.Equal(40, config.musicVolume);
		// Volumes are stored from 0 to 100 and sent to FMOD divided by 100, so 40 becomes 0.4 here
		// and 60 becomes 0.6 below.
		Assert.Equal(0.4f, FMODUnity.RuntimeManager.GlobalParameters["MusicVolumeSlider"], 3);
		Assert.Equal(60, config.sfxVolume);
		Assert.False(config.vSync);
		string ini = File.ReadAllText(Path.Combine(saveDir, "config.ini"));
		Assert.Contains("VSync=False", ini);
		Assert.Contains("BorderlessFullscreen=False", ini);
		Assert.Contains("MusicVolume=40", ini);
		Assert.Contains("SFXVolume=60", ini);
		// Muting zeroes all three slider parameters, and ApplySFXVolume restores only SFX from the
		// config.
		config.MuteAllBusses();
		Assert.All(new[] { "MusicVolumeSlider", "SFXVolumeSlider", "VoiceVolumeSlider" }, p => Assert.Equal(0f, FMODUnity.RuntimeManager.GlobalParameters[p]));
		config.ApplySFXVolume();
		Assert.Equal(0.6f, FMODUnity.RuntimeManager.GlobalParameters["SFXVolumeSlider"], 3);
		Assert.False(TitleScene.Config.gameObject.activeInHierarchy);
		Assert.Equal("Play", Selected.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuitEndsTheFrameLoop()
	{
		BootToTitle();
		// Quit sits two presses below Play.
		Press("UIVertical", -1f);
		Press("UIVertical", -1f);
		Press("Submit");

		Assert.True(Engine.Quitting);
	}
}
