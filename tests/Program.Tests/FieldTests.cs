// The field jobs: walking, abilities, talking, enemies, combat entry, warps, buildings and the rest, run
// from the start (a new game in the "Town" map) by input actions, contacts and the scene's wired calls.
using System.Linq;
using Field;
using FMODUnity;
using Global;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test must call ToTown first, since the player and main fields are set only there and carry
/// nothing over between tests.
/// </summary>
public class FieldTests : GameTest
{
	FieldPlayer player;
	FieldMain main;

	/// <summary>
	/// Hides UnityEngine.Input inside this class: every Input call below sets an axis or button on
	/// Rewired player 0.
	/// </summary>
	static Player Input { get { return ReInput.players.GetPlayer(0); } }

	/// <summary>
	/// Starts a new game in the Town map and caches its FieldMain and that FieldMain's player.
	/// </summary>
	void ToTown()
	{
		StartNewGameToField();
		main = CommonObjects.GetFieldMain();
		player = main.player;
	}

	// Puts the player at (x, y) and runs frames so the contacts there are seen.
	void Stand(float x, float y, int frames = 5)
	{
		// Sets the transform directly instead of walking, then runs the given frames so the
		// contacts at the new spot take effect; tests pass 1 where they must act before anything
		// nearby moves.
		player.transform.position = new Vector3(x, y, 0);
		Engine.RunFrames(frames);
	}

	/// <summary>
	/// Scans every loaded scene by name, so a test can require the old map gone as well as the new
	/// one present.
	/// </summary>
	static bool Loaded(string scene)
	{
		for (int i = 0; i < SceneManager.sceneCount; i++)
			if (SceneManager.GetSceneAt(i).name == scene)
				return true;
		return false;
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	[Fact]
	public void WalkMovesAndFacesThePlayer()
	{
		// A new game starts the player at the origin; 30 frames of full left input must carry it
		// past x = -1, set Moving and flip the sprite, and Moving must be off two frames after
		// release.
		ToTown();
		Assert.Equal(Vector3.zero, player.transform.position);
		Input.SetAxis("MoveHoriz", -1);
		Engine.RunFrames(30);
		Assert.True(player.transform.position.x < -1);
		Assert.True(player.entity.animator.GetBool("Moving"));
		Assert.True(player.entity.sprite.flipX);
		Input.SetAxis("MoveHoriz", 0);
		Engine.RunFrames(2);
		Assert.False(player.entity.animator.GetBool("Moving"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SwapChangesTheLeaderOnTheField()
	{
		ToTown();
		var party = CommonObjects.GetParty();
		// DefaultParty gives the swap another member to reach; SwapRight must change ActiveChar
		// and put that member's field animator controller on the player's entity.
		party.DefaultParty();
		var first = party.ActiveChar();
		Input.Press("SwapRight");
		Engine.RunFrames(3);
		Assert.NotSame(first, party.ActiveChar());
		Assert.Equal(party.ActiveChar().GetCurrentFieldAnim(), player.entity.animator.runtimeAnimatorController);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MadDashSpeedsUpAndLeavesATrail()
	{
		ToTown();
		Input.SetAxis("MoveVert", -1);
		Engine.RunFrames(2);
		// The ability is pressed two frames into held down input; ten frames later the body's
		// speed must be over twice NormalSpeed and the Trail object must hold SpriteMimic copies.
		Input.Press("FieldAbility");
		Engine.RunFrames(10);
		Assert.True(player.IsDashing());
		Assert.True(player.GetComponent<Rigidbody2D>().velocity.magnitude > player.NormalSpeed * 2);
		Assert.NotEmpty(Find("Trail").GetComponentsInChildren<SpriteMimic>());
		// 40 more frames end the dash; the slider must then be partway, since 2 to 99 rejects both
		// a cooldown not begun and one already finished.
		Engine.RunFrames(40);
		// After the dash, the cooldown slider runs from 0 to 100.
		Assert.InRange(Build.Get<UnityEngine.UI.Slider>(main.fieldAbilitiesUI, "cooldownTimer").value, 2f, 99f);
		Assert.False(player.IsDashing());
		Assert.True(player.Control.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShockwaveFreezesNearbyEnemies()
	{
		ToTown();
		CommonObjects.GetParty().DefaultParty();
		// From the default party, SwapRight must reach characterIndex 1, whose ability the test
		// uses as the shockwave.
		Input.Press("SwapRight");
		Engine.RunFrames(3);
		Assert.Equal(1, CommonObjects.GetParty().ActiveChar().characterIndex);
		var enemy = Find("Slime1").GetComponent<FieldEnemy>();
		// The player lands 2 east and 2.5 north of Slime1 with a single frame, so the slime has
		// little time to move before the ability fires.
		Stand(enemy.transform.position.x + 2, enemy.transform.position.y + 2.5f, 1);
		Input.Press("FieldAbility");
		Engine.RunFrames(3);
		Assert.True(enemy.IsShockwaveActive());
		Assert.True(player.entity.animator.GetBool("Shockwave"));
		// The assertion fails only while both the slime's child Animator and its AI animator are
		// still enabled; either one turned off passes.
		Assert.False(enemy.GetComponentInChildren<Animator>().enabled && enemy.transform.Find("AI").GetComponent<Animator>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SlinkHidesBriffUnlessAnEnemyIsDetecting()
	{
		ToTown();
		CommonObjects.GetParty().DefaultParty();
		// SwapLeft must reach characterIndex 2; its ability must make the player invisible and
		// show SlinkIcon, and the invisibility must end by itself within 200 frames.
		Input.Press("SwapLeft");
		Engine.RunFrames(3);
		Assert.Equal(2, CommonObjects.GetParty().ActiveChar().characterIndex);
		Input.Press("FieldAbility");
		Engine.RunFrames(3);
		Assert.True(player.Invisible);
		Assert.True(Find("SlinkIcon") != null);
		Engine.RunFrames(200);
		Assert.False(player.Invisible);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TalkingToAnNpcFreezesTheFieldUntilItEnds()
	{
		ToTown();
		var enemyAI = Find("Slime1").transform.Find("AI").GetComponent<Animator>();
		// At (2.5, 0) Bob is in reach: the selector prompt must be showing his name before
		// Interact is pressed.
		Stand(2.5f, 0);
		var prompt = player.GetComponentInChildren<UsableEvents>().selector;
		Assert.True(prompt.activeSelf);
		Assert.Equal("Bob", prompt.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Input.Press("Interact");
		Engine.RunFrames(3);
		// While the conversation runs, the player's control and Slime1's AI animator must be off
		// and the sprite must face right; both must come back two frames after it ends, and 600
		// frames are allowed for the whole talk.
		Assert.True(DialogueManager.isConversationActive);
		Assert.False(player.Control.enabled);
		Assert.False(enemyAI.enabled);
		Assert.False(player.entity.sprite.flipX);
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 600));
		Engine.RunFrames(2);
		Assert.True(player.Control.enabled);
		Assert.True(enemyAI.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IanAndBriffJoinTheBandWhenTalkedToAndPerformancesUnlock()
	{
		ToTown();
		Core.Party party = CommonObjects.GetParty();
		// Ian, Briff, then Ian again is the order the test talks in, waiting out each
		// conversation; only after all three are the party order and both unlocks checked.
		foreach (string name in new[] { "Ian", "Briff", "Ian" })
		{
			Use(name);
			Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 300));
		}
		Assert.Equal(new[] { "Faye", "Ian", "Briff" }, party.Chars.Select(c => c.name));
		Assert.True(party.IsPerformanceUnlocked() && party.IsGlamUnlocked());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemyPatrolsAggroesChasesAndReturns()
	{
		ToTown();
		var enemy = Find("Slime1").GetComponent<FieldEnemy>();
		var ai = enemy.transform.Find("AI").GetComponent<Animator>();
		Vector3 home = enemy.transform.position;
		// 120 frames of patrol must move Slime1 off its start before the player comes near.
		Engine.RunFrames(120);
		Assert.NotEqual(home, enemy.transform.position);
		int sounds = RuntimeManager.OneShots.Count;
		// The player lands 2.5 east of the slime; it must pass through AggroPause with the
		// exclamation shown and at least one new one-shot, then into ReactiveMovement while
		// detecting.
		Stand(enemy.transform.position.x + 2.5f, enemy.transform.position.y, 1);
		Assert.True(Engine.RunUntil(() => ai.GetCurrentAnimatorStateInfo(0).IsName("AggroPause"), 120));
		Assert.True(enemy.transform.Find("Exclamation").gameObject.activeSelf);
		Assert.True(RuntimeManager.OneShots.Count > sounds);
		Assert.True(Engine.RunUntil(() => enemy.IsDetectingPlayer() && ai.GetCurrentAnimatorStateInfo(0).IsName("ReactiveMovement"), 120));
		// 30 units east of home is out of reach: the AI must be Idle again within 600 frames and
		// no longer detecting.
		Stand(home.x + 30, home.y, 1);
		Assert.True(Engine.RunUntil(() => ai.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 600));
		Assert.False(enemy.IsDetectingPlayer());
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Each row gives a slime and the distance east of it at which the player is held, from 1.5 to
	/// 2.9 depending on the enemy kind.
	/// </summary>
	[Theory]
	[InlineData("Slime2", 2.9f)]
	[InlineData("Slime3", 1.5f)]
	[InlineData("Slime4", 2.5f)]
	public void EachEnemyKindAggroesReactsAndGoesBackToIdle(string name, float offset)
	{
		ToTown();
		Transform enemy = Find(name).transform;
		var ai = enemy.Find("AI").GetComponent<Animator>();
		// The player is placed again on every frame inside the predicate, so a slime that moves
		// still finds the player at the same offset until ReactiveMovement starts.
		Assert.True(Engine.RunUntil(() =>
		{
			player.transform.position = enemy.position + new Vector3(offset, 0, 0);
			return ai.GetCurrentAnimatorStateInfo(0).IsName("ReactiveMovement");
		}, 600));
		// Far to the south, where no other enemy stands in the way (Slime2's straight way home misses its spot once
		// Slime1, roaming east of it, has pushed it aside).
		Stand(enemy.position.x, enemy.position.y - 40, 1);
		Assert.True(Engine.RunUntil(() => ai.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 900));
		// The slime must still be active after going back, so its reaction must not remove it.
		Assert.True(enemy.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PathEnemyStopsAtItsWaypointAndWalksOnAfterAChase()
	{
		ToTown();
		Transform enemy = Find("Slime5").transform;
		var ai = enemy.Find("AI").GetComponent<Animator>();
		// Town.SlimeWaved marks Slime5's stop on its path, which must be at x = -17 within 0.1;
		// the slime must hold still for 30 frames and be more than 0.5 further east after 60 more.
		Assert.True(Engine.RunUntil(() => DialogueLua.GetVariable("Town.SlimeWaved").AsBool, 300));
		Vector3 stop = enemy.position;
		Assert.Equal(-17f, stop.x, 0.1f);
		Engine.RunFrames(30);
		Assert.Equal(stop, enemy.position);
		Engine.RunFrames(60);
		Assert.True(enemy.position.x > stop.x + 0.5f);
		Assert.True(Engine.RunUntil(() =>
		{
			// The player is held 2.5 above the slime until it reacts; aggroPoint is read just
			// after, so the return can be measured against it.
			player.transform.position = enemy.position + new Vector3(0, 2.5f, 0);
			return ai.GetCurrentAnimatorStateInfo(0).IsName("ReactiveMovement");
		}, 300));
		Vector3 seen = enemy.GetComponentInChildren<Field.AI.AICommon>().aggroPoint;
		Engine.RunFrames(30);
		// 30 frames into the chase it must be above y = 20.5, off its path at y = 20; once the
		// player is 40 units east it must go Idle within 0.5 of aggroPoint, then rejoin y = 20 and
		// walk on, so its x differs from aggroPoint's at one decimal place.
		Assert.True(enemy.position.y > 20.5f);
		Stand(enemy.position.x + 40, enemy.position.y, 1);
		Assert.True(Engine.RunUntil(() => ai.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 900));
		Assert.True((enemy.position - seen).magnitude < 0.5f);
		Engine.RunFrames(30);
		Assert.Equal(20f, enemy.position.y, 0.01f);
		Assert.NotEqual(seen.x, enemy.position.x, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WarpLoadsTheNextMapAtItsSpawnpoint()
	{
		ToTown();
		// The sequence first puts the player on the Foreground layer facing left, so the checks
		// after the warp show that both were reset.
		DialogueManager.PlaySequence("SetLayer(Player, Foreground, Foreground); SetFacing(Player, -1)");
		Engine.RunFrames(2);
		// The warp at x = -8 must start a conversation and take control away at once.
		Stand(-8, 0, 1);
		Assert.True(DialogueManager.isConversationActive);
		Assert.False(player.Control.enabled);
		// Town must be gone as Beach loads; the player must then stand at (5, 0), and the Lua
		// variables and MapLoader must name the beach and its music track.
		Assert.True(Engine.RunUntil(() => Loaded("Beach") && !Loaded("Town") && !DialogueManager.isConversationActive, 600));
		Assert.True(player.Control.enabled);
		Assert.Equal(new Vector3(5, 0, 0), player.transform.position);
		Assert.Equal("Beach@FromTown", DialogueLua.GetVariable("Common.LastWarpDestination").AsString);
		Assert.Equal("Beach", DialogueLua.GetVariable("Common.CurrentArea").AsString);
		Assert.Equal("[Area] Beach", MapLoader.GetAreaEntityName());
		Assert.Equal("Beach Theme", MapLoader.GetAreaMusicTrack());
		// PostWarp puts the player back on its layer, facing right.
		Assert.False(player.entity.sprite.flipX);
		Assert.Equal(LayerMask.NameToLayer("Default"), player.gameObject.layer);
		Assert.Equal("Objects", player.entity.sprite.sortingLayerName);
		// PreviousArea must keep Town, the celestial object must be off in Beach, and the play
		// timer must stay active through the warp.
		Assert.Equal("Town", main.mapLoader.PreviousArea);
		Assert.False(main.celestial.gameObject.activeSelf);
		Assert.True(CommonObjects.GetGlobal().playTimer.gameObject.activeSelf);
		// Back in the town its actors' portraits load; leaving for the beach again unloads Bob's.
		Actor bob = DialogueManager.MasterDatabase.GetActor("Bob", true);
		// From the beach, x = 8 must lead back to Town, where Bob's portrait sprite must be set.
		Stand(8, 0, 1);
		Assert.True(Engine.RunUntil(() => Loaded("Town") && !DialogueManager.isConversationActive, 600));
		Assert.NotNull(bob.portrait.sprite);
		Stand(-8, 0, 1);
		Assert.True(Engine.RunUntil(() => Loaded("Beach") && !DialogueManager.isConversationActive, 600));
		Assert.Null(bob.portrait.sprite);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldingSkipInAWarpCutsceneWarpsPastIt()
	{
		ToTown();
		// Standing at (-6.5, 0) must start the Beach Trip cutscene.
		Stand(-6.5f, 0);
		Assert.Equal("Cutscenes/Beach Trip", DialogueManager.LastConversationStarted);
		Input.SetButton("Skip", true);
		Assert.True(Engine.RunUntil(() => DialogueManager.LastConversationStarted == "Warps/SkipWarp", 600));
		Input.SetButton("Skip", false);
		Assert.True(Engine.RunUntil(() => Loaded("Beach") && !Loaded("Town") && !DialogueManager.isConversationActive, 600));
		Assert.Equal(4, DialogueLua.GetVariable("BeachTrip.Line").AsInt);
		Assert.Equal(new Vector3(5, 0, 0), player.transform.position);
		Assert.Equal("Beach@FromTown", DialogueLua.GetVariable("Common.LastWarpDestination").AsString);
		Assert.False(DialogueLua.GetVariable("Common.SkippingCutscene").AsBool);
		Assert.True(player.Control.enabled && player.collision.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FastTravelListsTheOtherSpotsAndWarps()
	{
		ToTown();
		// The spot's use opens the screen from this map; its list holds the other map, which the submit warps to.
		Stand(0, -2);
		Input.Press("Interact");
		// 70 frames let the screen open, and the player's control must be off while it is shown.
		Engine.RunFrames(70);
		Assert.False(player.Control.enabled);
		var items = main.fastTravelUI.GetComponentsInChildren<Field.UI.FastTravelMenuItem>();
		// The list must hold one entry, Beach, already selected, so the bare SendSubmit picks it.
		Assert.Single(items);
		Assert.Equal("Beach", items[0].GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Assert.Same(items[0].gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
		UnityEngine.EventSystems.EventSystem.SendSubmit();
		// Three loaded scenes is the count the test expects once Beach is in; the fast-travel
		// arrival must be (0, -3), not the (5, 0) spawn the walking warp uses.
		Assert.True(Engine.RunUntil(() => Loaded("Beach") && SceneManager.sceneCount == 3 && !DialogueManager.isConversationActive, 600));
		Assert.False(main.fastTravelUI.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, -3, 0), player.transform.position);
		Assert.True(player.Control.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnteringAHouseShowsItsRoomsAndLeavingRestoresTheOutside()
	{
		ToTown();
		var wall = Find("Wall").GetComponent<SpriteRenderer>();
		var hall = Find("Hall").transform.Find("Floor").GetComponent<SpriteRenderer>();
		var kitchen = Find("Kitchen").transform.Find("Floor").GetComponent<SpriteRenderer>();
		// At (0, -9) the player is indoors: its physics and sorting layers turn Indoor, and the
		// wall, hall and kitchen re-sort; the kitchen floor sorts in front until the player stands
		// in it at (3, -13).
		Stand(0, -9);
		Assert.Equal(LayerMask.NameToLayer("Indoor"), player.gameObject.layer);
		Assert.Equal("IndoorObjects", player.entity.sprite.sortingLayerName);
		Assert.Equal("IndoorHighObjects", wall.sortingLayerName);
		Assert.Equal("IndoorBackground", hall.sortingLayerName);
		Assert.Equal("FrontIndoorBackground1", kitchen.sortingLayerName);
		Stand(3, -13);
		Assert.Equal("IndoorBackground", kitchen.sortingLayerName);
		// Out over the exit, outside the door: back on Default, which the exit ignores when crossed again.
		Stand(0, -6, 20);
		Assert.Equal(0, player.gameObject.layer);
		Assert.Equal("Objects", player.entity.sprite.sortingLayerName);
		Assert.Equal("Objects", wall.sortingLayerName);
		Assert.Equal("BehindIndoorBackground1", kitchen.sortingLayerName);
		// Going back over the exit from -7.9 to -6 is checked only for raising no errors.
		Stand(0, -7.9f);
		Stand(0, -6);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FieldZonesMoveAndReLayerThePlayer()
	{
		ToTown();
		// (10, -10) is a zone that must set both the physics layer and the sprite's sorting layer
		// to Foreground.
		Stand(10, -10);
		Assert.Equal(LayerMask.NameToLayer("Foreground"), player.gameObject.layer);
		Assert.Equal("Foreground", player.entity.sprite.sortingLayerName);
		// (-10, -10) must set the crowdsurf flag and give animator layer 1 full weight.
		Stand(-10, -10);
		Assert.True(DialogueLua.GetVariable("Pokalyps.Crowdsurfing").AsBool);
		Assert.Equal(1f, player.entity.animator.GetLayerWeight(1));
		// Ten frames at x = -9.5 must push the player east.
		Stand(-9.5f, 10, 10);
		Assert.True(player.transform.position.x > -9.5f);
		// (10, 10) must carry the player past y = 15.9 and put it back under fieldRoot, still
		// sorted in Foreground.
		Stand(10, 10);
		Assert.True(Engine.RunUntil(() => player.transform.position.y > 15.9f && player.transform.parent == main.fieldRoot, 300));
		Assert.Equal("Foreground", player.entity.sprite.sortingLayerName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TwoRolledSnowballsFormASnowman()
	{
		ToTown();
		Transform small = Find("Snowball1").transform, big = Find("Snowball2").transform;
		// Snowball1 must start within 0.5 of (20, -10); both balls are then lined up at y = -13
		// with scales 3 and 5, so walking east from x = 18 pushes the small one into the big one.
		Assert.True((small.position - new Vector3(20, -10, 0)).magnitude <= 0.5f);
		small.position = new Vector3(20, -13, 0);
		small.localScale = new Vector3(3, 3, 1);
		big.position = new Vector3(26, -13, 0);
		big.localScale = new Vector3(5, 5, 1);
		// The player walks into the small ball and rolls it into the big one.
		Stand(18, -13, 1);
		Input.SetAxis("MoveHoriz", 1);
		// When Forming shows, the small ball must be larger than scale 3, the snowman score 1 and
		// Town/Snowman started; the big ball's Usable must turn on within 200 frames.
		Assert.True(Engine.RunUntil(() => small.Find("Forming").gameObject.activeSelf, 120));
		Input.SetAxis("MoveHoriz", 0);
		Assert.True(small.localScale.x > 3);
		Assert.Equal(1, DialogueLua.GetVariable("Hoho.SnowmanScore").AsInt);
		Assert.Equal("Town/Snowman", DialogueManager.LastConversationStarted);
		Assert.True(Engine.RunUntil(() => big.Find("Usable").gameObject.activeSelf, 200));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CutsceneGroupMovesUseEachMembersDouble()
	{
		ToTown();
		// With only Briff in the party, GroupOut must make BriffCasual but no FayeCasual and put
		// the player on the Dummy layer; within 60 frames of GroupIn the double must be gone and
		// layer 0 back.
		CommonObjects.GetParty().BriffOnly();
		DialogueManager.PlaySequence("GroupOut(0.5, FromBeach)");
		Engine.RunFrames(5);
		Assert.Equal(LayerMask.NameToLayer("Dummy"), player.gameObject.layer);
		Assert.True(Find("BriffCasual") != null);
		Assert.Null(Find("FayeCasual"));
		DialogueManager.PlaySequence("GroupIn(0.5)");
		Engine.RunFrames(60);
		Assert.Null(Find("BriffCasual"));
		Assert.Equal(0, player.gameObject.layer);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkyCameraAndCollisionIgnoresHoldTheirState()
	{
		ToTown();
		// Stars must be stored in Common.CelestialState as 1.
		main.celestial.SetState(CelestialAlignment.State.Stars);
		Assert.Equal(1, DialogueLua.GetVariable("Common.CelestialState").AsInt);
		// The camera follow's parent is what moves: 30 frames after the player jumps to (4, 4) it
		// must be more than 1 unit east of where it was.
		Vector3 cam = main.cameraFollow.transform.parent.position;
		Stand(4, 4, 30);
		Assert.True(main.cameraFollow.transform.parent.position.x > cam.x + 1);
		var slime = Find("Slime1").transform.Find("Collision").GetComponent<Collider2D>();
		// The slime's collider is turned off and on before the check, so its collision with the
		// player's collider must still be ignored after reactivation.
		slime.gameObject.SetActive(false);
		slime.gameObject.SetActive(true);
		Assert.True(Physics2D.GetIgnoreCollision(slime, player.collision));
		Assert.Empty(Engine.Errors);
	}
}
