// Music and sound (MusicPlayer, MusicRadius, FMODSoundEvents) and the stats and achievements, through the FMOD and
// Galaxy stand-ins' records.
using Audio;
using FMOD.Studio;
using FMODUnity;
using Galaxy.Api;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own game through GameTest's helpers and ends by asserting that
/// Engine.Errors is empty, so anything recorded there fails the test even when its own checks pass.
/// </summary>
public class AudioTests : GameTest
{
	// The title plays its theme; the play menu's tape stops as the game starts and the map plays its area's track
	// (Music.Town). (A fight's music: CombatTests' battle from the field.)
	[Fact]
	public void TheTitleAndTheMapPlayTheirMusic()
	{
		BootToTitle();
		Assert.True(Playing("event:/Music/TitleTheme"));
		// StartGame(0) must report that the field loaded, and the play menu's BlankTape must then
		// be stopped rather than left running.
		Assert.True(TitleScene.StartGame(0), "the field did not load");
		Assert.Equal(PLAYBACK_STATE.STOPPED, Music("event:/Music/BlankTape").State);
		Assert.False(Playing("event:/Music/TitleTheme"));
		Assert.True(Playing("event:/Music/Town Theme"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MusicPlayerKeepsRestartsPausesAndStops()
	{
		BootToTitle();
		MusicPlayer player = CommonObjects.GetGlobal().mainMusicPlayer;
		// Play with false on the same track must keep the running instance: Assert.Same compares
		// the record objects, so a second instance for the same path fails here.
		player.Play("BlankTape", false);
		RuntimeManager.InstanceRecord first = Music("event:/Music/BlankTape");
		player.Play("BlankTape", false);
		Assert.Same(first, Music("event:/Music/BlankTape"));

		// PlayPath with true must replace the instance and leave the old one both stopped and
		// released, while the player still reports the same path.
		player.PlayPath("event:/Music/BlankTape", true);
		RuntimeManager.InstanceRecord second = Music("event:/Music/BlankTape");
		Assert.NotSame(first, second);
		Assert.True(first.State == PLAYBACK_STATE.STOPPED && first.Released);
		Assert.Equal("event:/Music/BlankTape", player.GetEventPath());

		player.PauseMusic();
		Assert.True(second.Paused);
		player.ResumeMusic();
		Assert.False(second.Paused);

		// The title player's track is started too, so StopAllMusic must stop the instances of both
		// players, not only the main one.
		CommonObjects.GetGlobal().titleMusicPlayer.Play("TitleTheme", true);
		MusicPlayer.StopAllMusic();
		Assert.Equal(PLAYBACK_STATE.STOPPED, second.State);
		Assert.Equal(PLAYBACK_STATE.STOPPED, Music("event:/Music/TitleTheme").State);
		player.Play("", false);
		Assert.True(second.Released);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MusicPlayerFadesItsParameterThenPauses()
	{
		BootToTitle();
		MusicPlayer player = CommonObjects.GetGlobal().mainMusicPlayer;
		player.Play("BlankTape", true);
		RuntimeManager.InstanceRecord music = Music("event:/Music/BlankTape");
		player.SetParameter("MusicVolume", 0.8f);
		// Fades MusicVolume from 0.8 towards 0.2 with "pause" as the last argument; after 10
		// frames the value must lie in 0.21 to 0.79, which keeps 0.01 off each end, so a jump
		// straight to the target and a fade not yet begun both fail.
		player.FadeParameter("MusicVolume", -1, 0.2f, 0.5f, "pause");
		Engine.RunFrames(10);
		Assert.InRange(music.Parameters["MusicVolume"], 0.21f, 0.79f);
		// After 40 frames in all it must equal 0.2 to three places, and the instance must be
		// paused.
		Engine.RunFrames(30);
		Assert.Equal(0.2f, music.Parameters["MusicVolume"], 3);
		Assert.True(music.Paused);

		RuntimeManager.StudioSystem.setParameterByName("Muffled", 1f);
		// The same check on a global parameter, read from RuntimeManager.GlobalParameters: from 1
		// towards 0, midway after 5 frames and at 0 after 25.
		MusicPlayer.FadeGlobalParameter("Muffled", -1, 0f, 0.25f);
		Engine.RunFrames(5);
		Assert.InRange(RuntimeManager.GlobalParameters["Muffled"], 0.01f, 0.99f);
		Engine.RunFrames(20);
		Assert.Equal(0f, RuntimeManager.GlobalParameters["Muffled"], 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MusicRadiusCrossfadesByThePlayersDistance()
	{
		StartNewGameToField();
		CommonObjects.GetGlobal().mainMusicPlayer.Play("TitleTheme", true);
		RuntimeManager.InstanceRecord outer = Music("event:/Music/TitleTheme");
		Transform player = CommonObjects.GetFieldPlayer().transform;
		// The radio is in the house: the player goes in by the entrance first.
		player.position = GameObject.Find("Entrance").transform.position;
		Engine.RunFrames(5);
		// At 1.25 east of the radio, the outer title theme and the radio's BlankTape must both sit
		// at 0.5 volume to three places, the spot the test takes as the middle of the crossfade.
		player.position = GameObject.Find("Radio").transform.position + new Vector3(1.25f, 0, 0);
		Engine.RunFrames(5);

		RuntimeManager.InstanceRecord inner = Music("event:/Music/BlankTape");
		Assert.Equal(PLAYBACK_STATE.PLAYING, inner.State);
		Assert.Equal(0.5f, outer.Parameters["MusicVolume"], 3);
		Assert.Equal(0.5f, inner.Parameters["MusicVolume"], 3);

		// At the origin the radio's track must be stopped and the outer one must be back at
		// exactly 1, with no tolerance.
		player.position = new Vector3(0, 0, 0);
		Engine.RunFrames(5);
		Assert.Equal(PLAYBACK_STATE.STOPPED, inner.State);
		Assert.Equal(1f, outer.Parameters["MusicVolume"]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoundEventsPlayByNicknameAndStopTheBuses()
	{
		BootToTitle();
		FMODSoundEvents events = CommonObjects.GetFMODSoundEvents();
		// The nickname "Select" must resolve to event:/UI/Select at the given position; "TapeUI",
		// given no position, must play at the main camera's position.
		events.PlayEvent("Select", new Vector3(1, 2, 0));
		Assert.Equal("event:/UI/Select", RuntimeManager.OneShots[RuntimeManager.OneShots.Count - 1].Path);
		Assert.Equal(new Vector3(1, 2, 0), RuntimeManager.OneShots[RuntimeManager.OneShots.Count - 1].Position);
		events.PlayEvent("TapeUI");
		Assert.Equal(CommonObjects.GetMainCamera().transform.position, RuntimeManager.OneShots[RuntimeManager.OneShots.Count - 1].Position);

		int played = RuntimeManager.OneShots.Count;
		events.PlayEvent("NoSuchSound");
		Assert.Equal(played, RuntimeManager.OneShots.Count);

		events.SetGlobalParameter("Muffled", 0.5f);
		Assert.Equal(0.5f, RuntimeManager.GlobalParameters["Muffled"]);
		CommonObjects.GetGlobal().mainMusicPlayer.Play("BlankTape", true);
		// Must stop the playing music and stop the Music, SFX and Voice buses; the whole list is
		// compared, so an extra or reordered bus fails.
		FMODSoundEvents.ShutTheFuckUpFMOD();
		Assert.Equal(PLAYBACK_STATE.STOPPED, Music("event:/Music/BlankTape").State);
		Assert.Equal(new[] { "bus:/Music", "bus:/SFX", "bus:/Voice" }, RuntimeManager.StoppedBuses);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StatsAndAchievementsReachTheStore()
	{
		StartNewGameToField();
		Gamestore.GamestoreManager store = CommonObjects.GetGlobal().gamestoreManager;
		// The listener and its retrieved flag are read through Build.Get by string name, so the
		// compiler does not catch a rename.
		Assert.True(Build.Get<bool>(Build.Get<object>(store.ActiveGamestore, "achievementRetrieveListener"), "retrieved"));
		// At 80 kicks the stat is submitted without ACH_DOORS; the shed door's trigger adds one
		// kick, to 81, which must unlock it, so the threshold lies above 80 and at most 81.
		DialogueLua.SetVariable("Door.KickTotal", 80);
		store.SubmitDoorStats();
		Assert.Equal(80, GalaxyInstance.StatValues["STAT_DOORS"]);
		Assert.DoesNotContain("ACH_DOORS", GalaxyInstance.Achievements);
		GameObject.Find("ShedDoor").GetComponent<DialogueSystemTrigger>().OnUse(CommonObjects.GetFieldPlayer().transform);
		Engine.RunFrames(2);
		Assert.Equal(81, GalaxyInstance.StatValues["STAT_DOORS"]);
		Assert.Contains("ACH_DOORS", GalaxyInstance.Achievements);

		store.SubmitGigStats();
		Assert.Equal(0, GalaxyInstance.StatValues["STAT_GIGS"]);
		// Adding one beat item must submit both beat stats at 1 without an explicit submit call.
		CommonObjects.GetInventory().AddItem("[Beat] Kick Drum");
		Assert.Equal(1, GalaxyInstance.StatValues["STAT_BEATS_COLLECTED"]);
		Assert.Equal(1, GalaxyInstance.StatValues["STAT_BEATS_UPGRADED"]);
		Assert.Empty(Engine.Errors);
	}
}
