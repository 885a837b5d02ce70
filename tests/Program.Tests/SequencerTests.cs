// The game's sequencer commands, one test a family, each run from real sequence strings (DialogueManager.PlaySequence
// or a conversation entry's Sequence field) on the start's scenes.
using Core;
using Field;
using FMOD.Studio;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives each family of the game's sequencer commands and checks the result on real scene objects,
/// FMOD instance records, Lua variables and input state. Each test first boots to the title or
/// starts a new game into the field through the GameTest base. Commands are then played with Run,
/// and Engine.RunFrames advances time where a command fades or moves over a duration. Find locates
/// objects by hierarchy path, Responses counts the dialogue buttons, and Pick chooses a response
/// with the same navigation inputs a player uses. Every test ends by asserting that Engine.Errors
/// stayed empty.
/// </summary>
public class SequencerTests : GameTest
{
	// Plays a sequence and runs frames until it ends.
	static void Run(string sequence)
	{
		// The wait condition treats a null sequencer as already finished.
		Sequencer seq = DialogueManager.PlaySequence(sequence);
		// RunUntil gives up after 1200 frames, and the failure message then carries the sequence
		// text and every engine error logged so far.
		Assert.True(Engine.RunUntil(() => seq == null || !seq.IsPlaying, 1200), "the sequence did not end: " + sequence + " " + string.Join("; ", Engine.Errors));
	}

	// The response buttons the start's dialogue UI shows.
	static int Responses()
	{
		// Transform.Find with a plain name looks only at direct children of the dialogue UI, and a
		// missing menu counts as 0 rather than throwing.
		Transform menu = DialogueManager.displaySettings.dialogueUI.transform.Find("ResponseMenu");
		return menu == null ? 0 : menu.childCount;
	}

	// Moves down to the nth response (from 1) and submits it.
	static void Pick(int n)
	{
		// The cursor starts on the first response, so n - 1 downward presses reach response n, and
		// an n of 1 or less makes no move.
		for (int i = 1; i < n; i++)
			Press("UIVertical", -1);
		Press("Submit");
	}

	/// <summary>
	/// Matches a slash path against the tail of the hierarchy, so "Exterior/Wall" finds a transform
	/// named Wall whose parent is named Exterior. The search includes inactive objects, and the
	/// first match wins. If nothing matches, the test fails.
	/// </summary>
	static Transform Find(string path)
	{
		string[] names = path.Split('/');
		foreach (Transform t in Object.FindObjectsOfType<Transform>(true))
		{
			Transform up = t;
			// Walks up from each candidate, comparing names from the last path segment backwards;
			// i drops below 0 only when every segment matched its ancestor in turn.
			int i = names.Length - 1;
			while (i >= 0 && up != null && up.name == names[i])
			{
				up = up.parent;
				i--;
			}
			if (i < 0)
				return t;
		}
		Assert.Fail("no object " + path);
		// Assert.Fail throws, so this return is never reached.
		return null;
	}

	[Fact]
	public void MusicCommandsPlayFadeAndSound()
	{
		BootToTitle();
		// TitleTheme is only checked later, after the tape has been faded and stopped, when it has
		// become the main music player's event.
		Run("PlayMusic(MainMusicPlayer, BlankTape, 0.5, TitleTheme)");
		// FindLast takes the most recently recorded instance with that event path.
		RuntimeManager.InstanceRecord tape = RuntimeManager.Instances.FindLast(i => i.Path == "event:/Music/BlankTape");
		Assert.Equal(PLAYBACK_STATE.PLAYING, tape.State);
		Engine.RunFrames(40);
		// After 40 frames the 0.5 fade has finished, and MusicVolume sits at 1 to three decimals.
		Assert.Equal(1f, tape.Parameters["MusicVolume"], 3);

		// A fade to 0 with the stop argument both silences the tape and stops it.
		Run("FadeMusic(MainMusicPlayer, -1, 0, 0.25, stop)");
		Engine.RunFrames(20);
		Assert.Equal(0f, tape.Parameters["MusicVolume"], 3);
		Assert.Equal(PLAYBACK_STATE.STOPPED, tape.State);
		Engine.RunFrames(2);
		Assert.Equal("event:/Music/TitleTheme", CommonObjects.GetGlobal().mainMusicPlayer.GetEventPath());

		// An unknown player name raises no error here, because the sixth argument names the FMOD
		// global parameter Muffled, which is faded to 0.6 instead.
		Run("FadeMusic(NoSuchPlayer, 0, 0.6, 0.25, none, Muffled)");
		Engine.RunFrames(20);
		Assert.Equal(0.6f, RuntimeManager.GlobalParameters["Muffled"], 3);

		Run("PlayFMOD(TapeUI)");
		// The newest one-shot is the last entry of RuntimeManager.OneShots.
		Assert.Equal("event:/UI/TapeUI", RuntimeManager.OneShots[RuntimeManager.OneShots.Count - 1].Path);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ItemCommandsEquipAndReplace()
	{
		BootToTitle();
		Inventory inventory = CommonObjects.GetInventory();
		PartyCharacter faye = CommonObjects.GetParty().allChars[0];
		// Faye does not own the mod yet, so this equip must leave mod slot 0 unchanged.
		Run("EquipMod([Mod] Feedback Loop, Faye, 0)");
		Assert.NotEqual("[Mod] Feedback Loop", faye.EquippedMods[0].Name);

		inventory.AddItem("[Mod] Feedback Loop");
		inventory.AddItem("[Patch] Thick Skin");
		// Max life is read before equipping, because Thick Skin must raise it by exactly 15.
		float life = faye.CombatantRef.Current.MaxLife;
		Run("EquipMod([Mod] Feedback Loop, Faye, 0); EquipPatch([Patch] Thick Skin, Faye, 0)");
		Assert.Equal("[Mod] Feedback Loop", faye.EquippedMods[0].Name);
		Assert.Equal("[Patch] Thick Skin", faye.EquippedPatches[0].Name);
		Assert.Equal(life + 15, faye.CombatantRef.Current.MaxLife);

		// The replacement swaps the item both in the inventory and in Faye's equipped mod slot.
		Run("ReplaceItem([Mod] Feedback Loop, [Mod] Feedback Loop II)");
		Assert.False(inventory.HasItem("[Mod] Feedback Loop"));
		Assert.True(inventory.HasItem("[Mod] Feedback Loop II"));
		Assert.Equal("[Mod] Feedback Loop II", faye.EquippedMods[0].Name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VariableCommandsSetLuaFromItemsObjectsAndConversations()
	{
		StartNewGameToField();
		// The raw numeric ID must resolve to the Roadie Intro conversation and be recorded as the
		// last one started.
		Run("SetLastConversationID(72057594037932944)");
		Assert.Equal("Roadie Intro", DialogueManager.LastConversationStarted);

		Find("Roadie").GetComponent<DialogueSystemTrigger>().OnUse(CommonObjects.GetFieldPlayer().transform);
		// Five responses on screen means the entries before the menu have run their sequences,
		// which set the Seq variables checked below.
		Assert.True(Engine.RunUntil(() => Responses() == 5, 600));
		Assert.Equal(7, DialogueLua.GetVariable("Seq.Volume").AsInt);
		Assert.True(DialogueLua.GetVariable("Seq.Encore").AsBool);
		Assert.Equal("Basement", DialogueLua.GetVariable("Seq.Venue").AsString);
		Assert.Equal("Roadie", DialogueLua.GetVariable("Seq.Subject").AsString);
		Engine.RunFrames(20);
		Pick(2);
		// Choosing the second response shows the gig notification, whose gigTitle text is read by
		// field name through Build.Get.
		Assert.Equal("Lost Cat", Build.Get<TMPro.TextMeshProUGUI>(Find("GigNotification").GetComponent<Field.UI.GigNotification>(), "gigTitle").text);
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 600));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TimeScaleLayerAndInputCommands()
	{
		StartNewGameToField();
		Run("SetTimeScale(0.5)");
		Assert.Equal(0.5f, Time.timeScale);
		// Puts the time scale back to 1 so the later frames run at normal speed.
		Run("SetTimeScale(1)");

		// Both the player's physics layer and its child sprite's sorting layer end up as
		// Foreground.
		Run("SetLayer(Player, Foreground, Foreground)");
		GameObject player = CommonObjects.GetFieldPlayer().gameObject;
		Assert.Equal(LayerMask.NameToLayer("Foreground"), player.layer);
		Assert.Equal("Foreground", player.GetComponentInChildren<SpriteRenderer>().sortingLayerName);

		// Turning UI control off stops Rewired player 0 from playing, and turning it back on
		// restores it.
		Run("SetUIControl(false)");
		Assert.False(ReInput.players.GetPlayer(0).isPlaying);
		Run("SetUIControl(true)");
		Assert.True(ReInput.players.GetPlayer(0).isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CameraCommandsFollowPanAndShake()
	{
		StartNewGameToField();
		SmoothCameraFollow2D follow = CommonObjects.GetSmoothFollow2D();
		Run("CameraFollow(Bob)");
		Assert.Same(Find("Bob"), Build.Get<Transform>(follow, "target"));

		Transform rig = GameObject.FindWithTag("MainCamera").transform.parent;
		// The pan disables the smooth follow. The rig, the main camera's parent, ends at (-5, 0,
		// -10): FromBeach's x and y with the camera's z of -10.
		Run("PanTo(FromBeach, 0.25)");
		Engine.RunFrames(2);
		Assert.False(follow.enabled);
		Assert.Equal(new Vector3(-5, 0, -10), rig.position);

		// A duration of -1 makes the shake endless, and the amount lands between 0.4 and 0.5 for a
		// requested 0.5.
		Run("ShakeCamera(-1, 0.5, 2)");
		CameraShake shake = GameObject.FindWithTag("MainCamera").GetComponent<CameraShake>();
		Assert.True(shake.enabled && shake.infiniteDuration);
		Assert.InRange(shake.amount, 0.4f, 0.5f);
		// A duration of 0 turns the shake off.
		Run("ShakeCamera(0)");
		Assert.False(shake.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MovementCommandsMoveFaceAndCollide()
	{
		StartNewGameToField();
		FieldPlayer player = CommonObjects.GetFieldPlayer();
		SpriteRenderer sprite = player.entity.sprite;
		// The sprite flips toward FromBeach, which lies to the left at x -5, and unflips toward
		// Bob. SetFacing with -90 flips it again.
		Run("FaceToward(Player, FromBeach)");
		Assert.True(sprite.flipX);
		Run("FaceToward(Player, Bob)");
		Assert.False(sprite.flipX);
		Run("SetFacing(Player, -90)");
		Assert.True(sprite.flipX);

		// This move is played without Run so it can be sampled midway. After 10 frames the
		// entity's own control is off, and x lies strictly between the end points 0 and -5.
		Sequencer move = DialogueManager.PlaySequence("MoveObjectTo(FromBeach, Player, 0.5)");
		Engine.RunFrames(10);
		Assert.False(player.entity.enabled);
		Assert.InRange(player.transform.position.x, -4.9f, -0.1f);
		Assert.True(Engine.RunUntil(() => move == null || !move.IsPlaying, 120));
		Assert.Equal(new Vector3(-5, 0, 0), player.transform.position);
		Assert.True(player.entity.enabled);
		// A duration of 0 places the player on Start at once.
		Run("MoveObjectTo(Start, Player, 0, Walk)");
		Assert.Equal(new Vector3(0, 0, 0), player.transform.position);

		Run("IgnoreCollision(Slime1/Collision)");
		// The collider found by the slash path must now ignore the player's own collision
		// collider.
		Assert.True(Physics2D.GetIgnoreCollision(Find("Slime1/Collision").GetComponent<Collider2D>(), player.collision));

		Run("EnterIndoorRoom(House, Kitchen)");
		// The entered room is read back through the Indoors component's currentRoom field.
		Assert.Same(Find("Kitchen").GetComponent<IndoorRoom>(), Build.Get<IndoorRoom>(Find("House").GetComponent<Indoors>(), "currentRoom"));

		Transform bob = Find("Bob");
		// The ride is sampled after 10 frames: Bob plays his moving animation and his y lies
		// strictly inside 10 to 16. When the ride ends, he stands exactly on Track/AnchorB.
		Sequencer ride = DialogueManager.PlaySequence("SplineObjectTo(Track, Bob, 0.5)");
		Engine.RunFrames(10);
		Assert.True(bob.GetComponent<FieldEntity>().IsAnimatedMoving());
		Assert.InRange(bob.position.y, 10.1f, 15.9f);
		Assert.True(Engine.RunUntil(() => ride == null || !ride.IsPlaying, 120));
		Assert.Equal(Find("Track/AnchorB").position, bob.position);

		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FadeCommandsChangeImagesSpritesAndCanvases()
	{
		StartNewGameToField();
		Image slice = Find("Slice0").GetComponent<Image>();
		Run("FadeImage(Slice0, 0, 0, 0.25)");
		Engine.RunFrames(20);
		Assert.Equal(0f, slice.color.a);
		// The checks treat the arguments as alpha, delay and duration. Alpha is still 0 after 20
		// frames of the 0.5 delay, lies midway 20 frames later, and reaches 1 after 30 more.
		Run("FadeImage(Slice0, 1, 0.5, 0.5)");
		Engine.RunFrames(20);
		Assert.Equal(0f, slice.color.a);
		Engine.RunFrames(20);
		Assert.InRange(slice.color.a, 0.1f, 0.9f);
		Engine.RunFrames(30);
		Assert.Equal(1f, slice.color.a);
		// The fifth argument is read as a hex colour: 0x33 / 255 = 0.2 red and 0x99 / 255 = 0.6
		// blue, while alpha fades to 0.5.
		Run("FadeImage(Slice0, 0.5, 0, 0.25, 336699)");
		Engine.RunFrames(20);
		Assert.Equal(0.2f, slice.color.r, 3);
		Assert.Equal(0.6f, slice.color.b, 3);
		Assert.Equal(0.5f, slice.color.a, 3);

		SpriteRenderer wall = Find("Exterior/Wall").GetComponent<SpriteRenderer>();
		// The group fades its child sprites down to the third argument, 0.2, and FadeInSpriteGroup
		// brings Wall back to 1.
		Run("FadeOutSpriteGroup(Exterior, 0.25, 0.2)");
		Engine.RunFrames(20);
		Assert.Equal(0.2f, wall.color.a, 3);
		Run("FadeInSpriteGroup(Exterior, 0.25)");
		Engine.RunFrames(20);
		Assert.Equal(1f, wall.color.a, 3);
		Run("SetSpriteAlpha(Exterior/Wall, 0.5)");
		Assert.Equal(0.5f, wall.color.a);

		CanvasGroup group = Find("FieldUI").GetComponent<CanvasGroup>();
		Run("SetCanvasGroupAlpha(FieldUI, 0.3)");
		Assert.Equal(0.3f, group.alpha);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VisualHelpersRunWhenTheirAnimationEventsAndMessagesCall()
	{
		StartNewGameToField();
		Transform bob = Find("Bob");
		// Remembers how many one-shots exist, so the effect's sound is the entry at this index.
		int played = RuntimeManager.OneShots.Count;
		// The effect plays on Bob, and its clip's animation event plays the effect's sound there.
		Sequencer seq = DialogueManager.PlaySequence("PlayEffectAnim(Sparkle, Bob)");
		Engine.RunFrames(2);
		// The spawned effect is read from the global UI's currentEffectAnim field, and it must be
		// parented to Bob.
		GameObject sparkle = Build.Get<GameObject>(CommonObjects.GetGlobalUI(), "currentEffectAnim");
		Assert.Same(bob, sparkle.transform.parent);
		Assert.Equal("event:/UI/Select", RuntimeManager.OneShots[played].Path);
		Assert.Equal(bob.position, RuntimeManager.OneShots[played].Position);
		Assert.True(Engine.RunUntil(() => seq == null || !seq.IsPlaying, 600));
		// Unity destroys objects at the end of the frame, so one more frame must pass before the
		// overloaded == reports the effect as null.
		Engine.RunFrames(1);
		Assert.True(sparkle == null);

		GameObject lamp = Find("Lamp").gameObject;
		Animator animator = lamp.GetComponent<Animator>();
		// The lamp's helpers run with no command. Its sorting order starts at -200, Offset lies in
		// (0, 1], Speed stays near 1, and Variant later becomes non-zero.
		Assert.Equal(-200, lamp.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.InRange(animator.GetFloat("Offset"), 1e-6f, 1f);
		Assert.InRange(animator.GetFloat("Speed"), 0.8f, 1.2f);
		Assert.True(Engine.RunUntil(() => animator.GetInteger("Variant") != 0, 600));
		// After the lamp moves to y 0.5, its sorting order reads -50 on the next frame.
		lamp.transform.position = new Vector3(0, 0.5f, 0);
		Engine.RunFrames(1);
		Assert.Equal(-50, lamp.GetComponent<SpriteRenderer>().sortingOrder);
		// Exactly one of the Lit and Flickering children is active.
		Assert.NotEqual(Find("Lamp/Lit").gameObject.activeSelf, Find("Lamp/Flickering").gameObject.activeSelf);

		UnityEngine.EventSystems.EventSystem ui = UnityEngine.EventSystems.EventSystem.current;
		// The event system is off just after the conversation starts and back on 20 frames later,
		// so the response pick has to wait until then.
		DialogueManager.instance.StartConversation("Roadie Choice", CommonObjects.GetFieldPlayer().transform, bob);
		Engine.RunFrames(2);
		Assert.False(ui.enabled);
		Engine.RunFrames(20);
		Assert.True(ui.enabled);
		Pick(2);
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 120));
		Assert.Equal("tune", DialogueLua.GetVariable("Seq.Choice").AsString);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PopupCommandsWhileSkipping()
	{
		StartNewGameToField();
		FieldMain main = CommonObjects.GetFieldMain();
		int money = CommonObjects.GetParty().money;
		// While Common.SkippingCutscene is set, the popups still apply the hot tip flag and the
		// treasure's 75 money, but their windows stay hidden.
		DialogueLua.SetVariable("Common.SkippingCutscene", true);
		Run("ShowHotTips([HotTip] Swapping); ShowTreasure([Treasure] Bops Pouch)");
		Assert.True(DialogueLua.GetVariable("HotTips.Swapping").AsBool);
		Assert.False(main.hotTipsUI.gameObject.activeSelf);
		Assert.False(main.treasureUI.window.activeSelf);
		Assert.Equal(money + 75, CommonObjects.GetParty().money);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CombatCommandPausesTheBattle()
	{
		StartNewGameToField();
		CommonObjects.GetInventory().AddAndEquipIfNotOwned("[Mod] Power Chord", 0, 0);
		// Starts a battle with a null first argument, the troop and the background, then waits up
		// to 600 frames for the combat scene to exist and reach ACTIVE before pausing.
		CommonObjects.GetFieldCombatBridge().StartCombat(null, new AssetReferenceGameObject(CombatScene.PythonTroop), new AssetReferenceGameObject(CombatScene.Background));
		Assert.True(Engine.RunUntil(() => CommonObjects.CombatMainExists() && CommonObjects.GetCombatMain().state == Combat.State.ACTIVE, 600));
		Run("PauseCombat()");
		Assert.Equal(Combat.State.PAUSED, CommonObjects.GetCombatMain().state);
		Assert.Empty(Engine.Errors);
	}
}
