// Combat: the battle jobs from their entries (the field's bridge, the turn menu, the queue, the staves, the AI, the
// end of a battle) on the start's Combat scene, then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using ArticyEnums;
using Combat;
using Combat.UI;
using Core;
using Global.UI;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using Xunit;

public class CombatTests : GameTest
{
	static Item ItemNamed(string name) => DialogueManager.MasterDatabase.GetItem(name);

	// A new game on the field, the active character holding the given mods, then a battle against the troop, begun
	// as the field's encounter begins it; returns once the troop is in place.
	CombatMain EnterCombat(string troop = CombatScene.PythonTroop, params string[] mods)
	{
		StartNewGameToField();
		Party party = CommonObjects.GetParty();
		beforeCombat?.Invoke(party);
		if (mods.Length == 0)
			mods = new[] { "[Mod] Power Chord" };
		for (int i = 0; i < mods.Length; i++)
			CommonObjects.GetInventory().AddAndEquipIfNotOwned(mods[i], party.ActiveChar().characterIndex, i);
		CommonObjects.GetFieldCombatBridge().StartCombat(null, new AssetReferenceGameObject(troop), new AssetReferenceGameObject(CombatScene.Background));
		Assert.True(Engine.RunUntil(() => CommonObjects.CombatMainExists() && CommonObjects.GetCombatMain().targeting.GetEnemies().Count > 0
			&& CommonObjects.GetGlobal().playTimer.gameObject.activeSelf, 300), "combat did not start " + Errors());
		Engine.RunFrames(2);
		return CommonObjects.GetCombatMain();
	}

	System.Action<Party> beforeCombat;

	static string Errors() => string.Join("\n", Engine.Errors.Take(2));

	static bool MenuShows(CombatMain main) => main.ui.turnMenu.gameObject.activeInHierarchy && main.IsPlayerTurnMenuShowing();

	static string Selected() => EventSystem.current.currentSelectedGameObject?.GetComponent<TurnMenuItem>()?.data.title;

	static void Press(string action)
	{
		ReInput.players.GetPlayer(0).Press(action);
		Engine.RunFrames(3);
	}

	// Walking into the field's enemy starts its battle: the field hides and the area's music pauses for the battle's.
	// Won on the turn menu, the victory window's continue returns to the field without the enemy, the area's music back.
	[Fact]
	public void ABattleFromTheFieldIsWonOnTheTurnMenuAndReturnsToTheField()
	{
		StartNewGameToField();
		Party party = CommonObjects.GetParty();
		Field.FieldMain field = CommonObjects.GetFieldMain();
		int exp = party.experience;
		GameObject enemy = GameObject.Find("Slime1");
		field.player.transform.position = enemy.transform.position;
		Assert.True(Engine.RunUntil(() => CommonObjects.CombatMainExists() && CommonObjects.GetCombatMain().targeting.GetEnemies().Count > 0, 300), "no combat");
		CombatMain main = CommonObjects.GetCombatMain();
		Assert.False(field.fieldRoot.gameObject.activeSelf);
		Assert.True(Playing("event:/Music/Battle") && Music("event:/Music/Town Theme").Paused);
		for (int turn = 0; turn < 12 && main.state != State.DONE; turn++)
		{
			Assert.True(Engine.RunUntil(() => MenuShows(main) || main.state == State.DONE, 2000), "no turn came " + Errors());
			if (main.state == State.DONE)
				break;
			Assert.Equal("Power Chord", Selected());
			Press("Submit");
			Assert.Equal("Python", Selected());
			Press("Submit");
			Assert.False(main.IsPlayerTurnMenuShowing());
		}
		Assert.True(Engine.RunUntil(() => main.ui.victoryWindow.gameObject.activeInHierarchy, 600), "no victory window " + Errors());
		Engine.RunFrames(5);
		Assert.Equal(exp + 12, party.experience);
		// 12 EXP crosses no level.
		Assert.False(Build.Get<GameObject>(Build.Get<ExperienceBar>(main.ui.victoryWindow, "EXPBar"), "levelUpMessage").activeInHierarchy);
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => !CommonObjects.CombatMainExists(), 300), "combat did not end");
		Assert.Equal(ExitState.VICTORY, field.player.abilities.exitState);
		Assert.True(field.fieldRoot.gameObject.activeSelf);
		Assert.False(enemy.activeSelf);
		Assert.True(DialogueLua.GetVariable("FieldEnemy.Slime1").AsBool);
		Assert.Equal(0, Lua.Run("return FlaunthaunterCount()").AsInt);
		Assert.True(Music("event:/Music/Battle").State == FMOD.Studio.PLAYBACK_STATE.STOPPED && Playing("event:/Music/Town Theme"));
		// The player blinks a while, then the next enemy it walks into starts a battle again.
		Assert.True(field.player.Invisible);
		Assert.True(Engine.RunUntil(() => !field.player.Invisible, 300));
		field.player.transform.position = GameObject.Find("Slime2").transform.position;
		Assert.True(Engine.RunUntil(CommonObjects.CombatMainExists, 300));
		Assert.Empty(Engine.Errors);
	}

	// Runs the queue until it has nothing left to do.
	static void Settle(CombatMain main, int frames = 600)
	{
		Engine.RunUntil(() => main.interruptionQueue.IsEmpty() && main.performingAction == null, frames);
		Engine.RunFrames(30);
	}

	[Fact]
	public void EnteringCombatBindsThePartyLettersTwinEnemiesAndRunsTheBars()
	{
		CombatMain main = EnterCombat(CombatScene.ShrubTroop);
		Party party = CommonObjects.GetParty();
		Assert.Same(party.ActiveChar(), main.GetActiveChar().PartyChar);
		Assert.Equal(new[] { "Shrubbusher A", "Shrubbusher B" }, main.targeting.GetEnemies().Select(e => e.GetFullDisplayName()).OrderBy(n => n));
		Assert.Equal(TeamLuke.Enemy, main.targeting.GetEnemies()[0].WorldComb.team);
		Assert.Equal(18f, main.targeting.GetEnemies()[0].CombatantRef.CurrentLife);

		// The real-time loop: once combat is active, the bars run and a full player bar brings the turn menu.
		Assert.True(Engine.RunUntil(() => main.state == State.ACTIVE, 120));
		float before = main.actionBar.ActionTime;
		Engine.RunFrames(5);
		Assert.True(main.actionBar.ActionTime > before);
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Assert.Equal(State.PAUSED, main.state);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StavesTakeBarEffectsMeasuresModifiersAndLocksAndMeasuresActOverTime()
	{
		CombatMain main = EnterCombat();
		Enemy python = main.targeting.GetEnemies()[0];
		Engine.RunUntil(() => MenuShows(main), 1200);

		// The enemy's venom on the party's stave, with no modifier: a lock, so the enemy holds the key. It runs after:
		var venom = new StaveInterruption(false) { staveAction = ItemNamed("[Stave Action] Venom"), performer = python.WorldComb,
			staves = new List<Stave> { main.enemyStave.otherStave }, targetCount = 1 };
		main.interruptionQueue.QueueImmediateInterruption(venom);
		// the party's own stave: the bar effect, then two measures empowered by their modifier.
		var encore = new StaveInterruption(false) { staveAction = ItemNamed("[Stave Action] Encore"), performer = main.GetActiveCharCombatant(),
			staves = new List<Stave> { main.playerStave }, targetCount = 1 };
		main.interruptionQueue.QueueImmediateInterruption(encore);
		main.interruptionQueue.EndCurrentInterruption();
		Assert.True(Engine.RunUntil(() => main.playerStave.GetMeasure(2).Name == "[Measure Effect] Venom", 600), "staves " + Errors());
		Assert.Equal("[Measure Effect] Encore+", main.playerStave.GetMeasure(0).Name);
		Assert.Equal("[Bar Effect] Amped", main.playerStave.GetBarEffect().Name);
		Assert.Equal("[Measure Effect] Encore+", main.playerStave.GetMeasure(1).Name);
		Assert.Equal("[Modifier] Empower", main.playerStave.GetModifier(1).Name);
		Assert.True(Engine.RunUntil(() => python.HasKey, 300));

		// The venom measure hurts whoever's bar passes through it.
		Combatant faye = main.GetActiveCharCombatant().CombatantRef;
		float life = faye.CurrentLife;
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => faye.CurrentLife < life - 5, 1200), "no venom " + Errors());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EscapeOnTheTurnMenuRunsBackToTheField()
	{
		CombatMain main = EnterCombat();
		CommonObjects.GetParty().AllowEscapeOverride = true;
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
		for (int i = 0; i < 4 && Selected() != "Escape"; i++)
			Press("UIVertical");
		Assert.Equal("Escape", Selected());
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => !CommonObjects.CombatMainExists(), 600), "no escape " + Errors());
		Assert.Equal(ExitState.ESCAPED, CommonObjects.GetFieldPlayer().abilities.exitState);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFallenPartyGetsTheGameOverScreenWhoseTitleButtonQuitsToTitle()
	{
		CombatMain main = EnterCombat(CombatScene.BigPythonTroop);
		GameObject over = main.ui.transform.Find("GameOverUI").gameObject;
		for (int turn = 0; turn < 30 && !over.activeInHierarchy; turn++)
			if (Engine.RunUntil(() => MenuShows(main) || over.activeInHierarchy, 2000) && MenuShows(main))
			{
				Press("Submit");
				Press("Submit");
			}
		Assert.True(Engine.RunUntil(() => over.activeInHierarchy, 600), "no game over " + Errors());
		Assert.Same(over.transform.Find("Retry").gameObject, EventSystem.current.currentSelectedGameObject);
		ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
		Press("UIVertical");
		Press("Submit");
		Assert.True(Engine.RunUntil(TitleScene.Shown, 600), "no title " + Errors());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADeathGivesExperienceMoneyAndTheBeatDropToTheVictoryWindow()
	{
		CombatMain main = EnterCombat(CombatScene.ShrubTroop);
		Assert.True(Engine.RunUntil(() => main.state == State.ACTIVE, 120));
		var enemies = main.targeting.GetEnemies().Select(e => e.WorldComb).ToList();
		foreach (var e in enemies)
			e.CombatantRef.CurrentLife = 0;
		main.QueueDeath(enemies, null);
		Assert.True(Engine.RunUntil(() => main.ui.victoryWindow.gameObject.activeInHierarchy, 900), "no victory " + Errors());
		Assert.Equal("24", Build.Get<TMPro.TextMeshProUGUI>(main.ui.victoryWindow, "victoryEXP").text);
		Assert.Equal("$14", Build.Get<TMPro.TextMeshProUGUI>(main.ui.victoryWindow, "victoryGold").text);
		Assert.Equal(new[] { "[Beat] Venom Tune" }, Build.Get<List<Item>>(main, "beats").Select(b => b.Name));
		// Continue shows the dropped beat in the treasure window, over the hidden field.
		Engine.RunFrames(30);
		Press("Submit");
		Field.TreasureUI treasure = CommonObjects.GetTreasureUI();
		Assert.True(treasure.window.activeInHierarchy);
		Assert.Equal("Venom Tune", treasure.itemWindow.gearName.text);
		Assert.True(CommonObjects.GetInventory().HasItem("[Beat] Venom Tune"));
		Assert.Empty(Engine.Errors);
	}

	// The rules under the jobs: each damage kind's formula, with its cap.
	[Fact]
	public void FormulasGiveDamageHealingNothingAndTheCap()
	{
		CombatMain main = EnterCombat();
		StatDamageCalculator calc = CommonObjects.GetDamageCalc();
		Combatant faye = main.GetActiveCharCombatant().CombatantRef;
		Combatant python = main.targeting.GetEnemies()[0].CombatantRef;
		FormulaArgs Args(string action, Combatant target) => new FormulaArgs { performer = faye, target = target, action = ItemNamed(action), typeName = ItemType.Mod, applyDamageCap = true, showDamageNumbers = true };
		float hit = calc.ComputeDamage(Args("[Action] Power Chord", python));
		float s = faye.Current.Strength, t = python.Current.Toughness;
		Assert.InRange(hit, (s - t * 0.125f) * 1.25f * 0.75f * (1 + (s - t) * 0.015f) - s * 0.25f, (s - t * 0.125f) * 1.25f * 1.25f * (1 + (s - t) * 0.015f) + s * 0.25f);
		Assert.True(calc.ComputeDamage(Args("[Action] Soothe", faye)) > 0);
		Assert.Equal(calc.damageMin, calc.ComputeDamage(Args("[Action] Escape", faye)));
		FormulaArgs capped = Args("[Action] Power Chord", python);
		faye.Current.SetStat("Strength", 100000);
		Assert.Equal(calc.damageCap, calc.ComputeDamage(capped));
	}

	// Targeting: each kind's list, for the party and for the enemies.
	[Fact]
	public void TargetsFollowEachTargetingKind()
	{
		CombatMain main = EnterCombat(CombatScene.ShrubTroop);
		WorldCombatant faye = main.GetActiveCharCombatant();
		var enemies = main.targeting.GetEnemies().Select(e => e.WorldComb).ToList();
		List<WorldCombatant> Targets(string action, WorldCombatant performer, WorldCombatant single = null) =>
			main.targeting.GetTargets(new ActionInterruption { action = ItemNamed(action), performer = performer, singleTarget = single }).ToList();
		Assert.Equal(new[] { enemies[1] }, Targets("[Action] Power Chord", faye, enemies[1]));
		Assert.Contains(Targets("[Action] Power Chord", faye)[0], enemies);
		Assert.Equal(new[] { faye }, Targets("[Action] Bite", enemies[0]));
		Assert.Equal(enemies, Targets("[Action] Crowd Roar", faye));
		Assert.Equal(new[] { faye }, Targets("[Action] Crowd Roar", enemies[0]));
		Assert.Equal(new[] { faye }, Targets("[Action] Escape", faye));
		Assert.Equal(new[] { faye }, Targets("[Action] Soothe", faye));
		Assert.Equal(enemies, Targets("[Action] Soothe", enemies[0]));
		Assert.Equal(new[] { enemies[0] }, Targets("[Action] Encore Call", enemies[0], faye));
		Assert.Equal(new[] { faye }, Targets("[Action] Revive", faye));
	}

	// The AI: a routine with counters (Zeen: its strike loop, the charge and signature once its life is low, then the
	// loop again from its start).
	[Fact]
	public void ZeensRoutineLoopsChargesAtLowLifeThenLoopsAgainFromItsStart()
	{
		CombatMain main = EnterCombat();
		Enemy zeen = main.targeting.GetEnemies()[0];
		zeen.SetStatsAndAI("[Enemy] Zeen");
		zeen.CombatantRef.CurrentLife = zeen.CombatantRef.Current.MaxLife;
		string Turn() => main.ai.ChooseEnemyAction("Zeen", zeen, zeen.WorldComb).action.Name;
		Assert.Equal("[Action] Zeen Strike", Turn());
		Assert.Equal("[Action] Neststrike", Turn());
		Assert.Equal("[Action] Zeen Strike", Turn());
		zeen.CombatantRef.CurrentLife = 1;
		Assert.Equal("[Action] Squawkcharge", Turn());
		Assert.Equal("[Action] Zeen Signature", Turn());
		Assert.Equal("[Action] Zeen Strike", Turn());
		Assert.Equal("[Action] Neststrike", Turn());
	}

	[Fact]
	public void SwapRightOnTheTurnMenuBringsTheNextCharacterIn()
	{
		beforeCombat = party => party.Join("Ian");
		CombatMain main = EnterCombat();
		Party party = CommonObjects.GetParty();
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Assert.Equal(0, party.ActiveIndex());
		Press("SwapRight");
		Engine.RunFrames(30);
		Assert.Equal(1, party.ActiveIndex());
		Assert.Same(party.Chars[1], main.GetActiveChar().PartyChar);
		Assert.True(MenuShows(main));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MerchFromTheMerchMenuHealsAnAllyAndSpendsStock()
	{
		CombatMain main = EnterCombat();
		CommonObjects.GetInventory().AddItem("[Merch] Energy Drink");
		Party party = CommonObjects.GetParty();
		int stock = party.GetCurrentStock();
		Combatant faye = main.GetActiveCharCombatant().CombatantRef;
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		faye.CurrentLife = 10;
		ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
		Press("UIVertical");
		Assert.Equal("Merch", Selected());
		Press("Submit");
		Assert.Equal("Energy Drink", Selected());
		// Cancel backs out of the merch menu, and out of the targeting back to it.
		Press("Cancel");
		Assert.Equal("PlayerTurn", main.GetComponent<AnimatorStates>().Current);
		Press("UIVertical");
		Press("Submit");
		Press("Submit");
		Assert.Equal("Targeting", main.GetComponent<AnimatorStates>().Current);
		Press("Cancel");
		Assert.Equal("Energy Drink", Selected());
		float life = faye.CurrentLife;
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => faye.CurrentLife > life, 300), "no heal " + Errors());
		Assert.Equal(stock - 1, party.GetCurrentStock());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldingMainMenuInCombatQuitsToTitle()
	{
		CombatMain main = EnterCombat();
		Assert.True(Engine.RunUntil(() => main.state == State.ACTIVE, 120));
		ReInput.players.GetPlayer(0).SetButton("MainMenu", true);
		Assert.True(Engine.RunUntil(TitleScene.Shown, 600), "no title " + Errors());
		ReInput.players.GetPlayer(0).SetButton("MainMenu", false);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void APetMeasureSummonsThePetWhichTakesItsOwnTurns()
	{
		CombatMain main = EnterCombat(CombatScene.PythonTroop, "[Mod] Cuttle Call", "[Mod] Power Chord");
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Assert.Equal("Cuttle Call", Selected());
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => main.pets.currentPet != null, 600), "no pet " + Errors());
		Assert.Equal("[Pet] Cuttlebuddy", main.pets.currentPet.articyItem.Name);
		// The party goes on taking its turns until the pet's own bar fills.
		System.Func<bool> petActs = () => main.performingAction != null && main.performingAction.performer == main.pets.currentPet.WorldComb;
		for (int i = 0; i < 6 && !petActs(); i++)
			if (Engine.RunUntil(() => petActs() || MenuShows(main), 1200) && !petActs())
			{
				Press("Submit");
				Press("Submit");
			}
		Assert.True(petActs(), "no pet turn " + Errors());
		Assert.Equal("[Action] Cuttlenerf (Pet)", main.performingAction.action.Name);
		Assert.False(float.IsNaN(main.pets.currentPet.WorldComb.CombatantRef.CurrentHype));
		Assert.Empty(Engine.Errors);
	}

	// Enemies: Conchonko's hook on a hit (its second phase), the dummy's hook on each party turn (a scene step holding
	// the queue until its conversation resumes combat), a minion called out and dismissed at its death (Zeen's hook on
	// death), and Conchonko's swap to its second form.
	[Fact]
	public void EnemiesReactToHitsTurnsAndDeathsCallMinionsAndSwapForms()
	{
		CombatMain main = EnterCombat(CombatScene.ConchonkoTroop);
		Enemy conch = main.targeting.GetEnemies().First(e => e.enemyItem.Name == "[Enemy] Conchonko");
		Enemy dummy = main.targeting.GetEnemies().First(e => e.enemyItem.Name == "[Enemy] Nel Dummy");
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Press("Submit");
		Assert.Equal("Conchonko", Selected());
		Press("Submit");
		Assert.True(Engine.RunUntil(() => DialogueManager.isConversationActive, 600), "no scene " + Errors());
		Assert.Equal(2, conch.variables.ints.Get("phase", 1));
		Assert.Equal(2, dummy.variables.ints.Get("playerTurnNumber", 1));
		Assert.True(Engine.RunUntil(() => main.interruptionQueue.IsEmpty() && main.state == State.ACTIVE, 600), "held " + Errors());

		conch.SummonMinionNonEvent(0);
		Enemy zeen = conch.GetMinion(0).GetEnemy();
		Assert.Contains(zeen, main.targeting.GetEnemies());
		zeen.CombatantRef.CurrentLife = 0;
		main.QueueDeath(new List<WorldCombatant> { zeen.WorldComb }, null);
		Assert.True(Engine.RunUntil(() => !conch.GetMinion(0).IsOut(), 600), "minion stays " + Errors());
		Assert.True(DialogueLua.GetVariable("Claire.ZeenDefeated").AsBool);

		main.interruptionQueue.QueueInterruption(new EnemySwapInterruption(conch, 1));
		Assert.True(Engine.RunUntil(() => conch.ActiveSwapIndex == 1, 600), "no swap " + Errors());
		Assert.Equal("Puffed Conchonko", conch.GetFullDisplayName());
		Assert.Equal(12f, conch.CombatantRef.Base.Toughness);
		Assert.Empty(Engine.Errors);
	}

	// Patch specials: Karma Chameleon's wearer answers an enemy's hit with its first mod's action, as a counter.
	[Fact]
	public void TheCounterPatchAnswersAnEnemysHitWithTheWearersFirstMod()
	{
		beforeCombat = party => CommonObjects.GetInventory().AddAndEquipIfNotOwned("[Patch] Karma Chameleon", party.ActiveChar().characterIndex, 0);
		CombatMain main = EnterCombat();
		WorldCombatant faye = main.GetActiveCharCombatant();
		Enemy python = main.targeting.GetEnemies()[0];
		System.Func<bool> counters = () => main.performingAction != null && main.performingAction.isCounter;
		for (int i = 0; i < 6 && !counters(); i++)
			if (Engine.RunUntil(() => counters() || MenuShows(main), 1200) && !counters())
			{
				python.CombatantRef.CurrentLife = python.CombatantRef.Current.MaxLife;
				Press("Submit");
				Press("Submit");
			}
		Assert.True(counters(), "no counter " + Errors());
		Assert.Same(faye, main.performingAction.performer);
		Assert.Same(python.WorldComb, main.performingAction.singleTarget);
		Assert.Equal("[Action] Power Chord", main.performingAction.action.Name);
		// The python's hit showed its name.
		Assert.Contains(main.ui.namePlateText.text, new[] { "Bite", "Venomous Bite" });
		Assert.Empty(Engine.Errors);
	}

	// Mods and beats: Mic Drop's feedback goes on the enemy's bar; on the Sampler, a beat in an aux slot plays from the
	// turn menu as its sampled enemy's move.
	[Fact]
	public void MicDropRingsOnTheEnemysBarAndTheSamplersBeatPlays()
	{
		CombatMain main = EnterCombat(CombatScene.PythonTroop, "[Mod] Mic Drop", "[Mod] Sample Pack", "[Beat] Clap Track");
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Assert.Equal("Mic Drop", Selected());
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => main.enemyStave.GetBarEffect().Name == "[Bar Effect] Feedback", 600), "no feedback " + Errors());
		Assert.True(main.playerStave.IsBarEffectClear());
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
		Press("UIVertical");
		Press("UIVertical");
		Assert.Equal("Clap Track", Selected());
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => main.performingAction?.equipment?.Name == "[Beat] Clap Track", 300), "no beat " + Errors());
		Assert.Equal("[Action] Clap", main.performingAction.action.Name);
		Assert.Equal("Portrait Shrubbusher", Build.Get<SpriteRenderer>(main.GetActiveChar(), "vinylBeatPortrait").sprite.name);
		Assert.Empty(Engine.Errors);
	}

	// Performances: with glam full, Perform on the turn menu spends it and raises the stage with its background; once
	// its time runs out, the encore plays and the performance's end takes the stage down again.
	[Fact]
	public void APerformanceTakesTheStageUntilItsTimeRunsOut()
	{
		// Briff's joining unlocks performances.
		beforeCombat = party =>
		{
			Use("Briff");
			Engine.RunUntil(() => !DialogueManager.isConversationActive, 300);
		};
		CombatMain main = EnterCombat(CombatScene.ConchonkoTroop);
		main.ChangeGlam(CommonObjects.GetDamageCalc().glamMax);
		Animator stage = Build.Get<Animator>(main.perfs, "playerStageGraphics");
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Assert.Equal("Perform", Selected());
		Press("Submit");
		Press("Submit");
		// The intro's line stays up while combat waits.
		Assert.True(Engine.RunUntil(() => DialogueManager.CurrentConversationState?.subtitle.formattedText.text == "Hit it!", 300), "no intro " + Errors());
		Engine.RunFrames(30);
		Assert.True(DialogueManager.isConversationActive);
		Assert.True(Engine.RunUntil(() => stage.gameObject.activeSelf, 600), "no stage " + Errors());
		Assert.True(main.perfs.IsPlayerPerformanceActive());
		Assert.False(main.IsGlamFull());
		Assert.NotNull(main.perfs.transform.Find("Stage Lights"));
		// The encore and the end wait their turn in the queue behind the party's next turns.
		bool encore = false;
		System.Func<bool> ended = () =>
		{
			encore |= main.performingAction?.action.Name == "[Action] Power Ballad Encore";
			return main.perfs.GetCurrentPerformance() == null;
		};
		for (int i = 0; i < 4 && !ended(); i++)
			if (Engine.RunUntil(() => ended() || MenuShows(main), 1200) && MenuShows(main))
			{
				Press("Submit");
				Press("Submit");
			}
		Assert.True(main.perfs.GetCurrentPerformance() == null, "no end " + Errors());
		Assert.True(encore);
		// The class action's bar effect and measures go with the stage.
		Settle(main);
		Assert.True(main.playerStave.IsBarEffectClear());
		// The clear bar's own animation comes after the old one's outro, and stays.
		Assert.Equal(1, Build.Get<Transform>(main.playerStave, "barEffectParent").childCount);
		Assert.True(main.playerStave.AllClear());
		Assert.False(stage.gameObject.activeSelf);
		Assert.Null(main.perfs.transform.Find("Stage Lights"));
		Assert.Empty(Engine.Errors);
	}

	// Scripted steps: an action's after-scene holds the queue until its conversation resumes combat, and a celestial
	// step turns the field's sky.
	[Fact]
	public void ScriptedStepsPlayAnAfterSceneAndTurnTheSky()
	{
		CombatMain main = EnterCombat(CombatScene.PythonTroop, "[Mod] Soothe");
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => DialogueManager.isConversationActive, 600), "no scene " + Errors());
		Engine.RunFrames(30);
		Assert.IsType<DialogueInterruption>(Build.Get<Interruption>(main.interruptionQueue, "currentInterruption"));
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive && main.state == State.ACTIVE, 300), "held " + Errors());
		Assert.True(DialogueLua.GetVariable("Combat.Soothed").AsBool);

		Assert.NotEqual(Field.CelestialAlignment.State.Lightning, CommonObjects.GetFieldMain().celestial.GetState());
		main.interruptionQueue.QueueInterruption(new CelestialInterruption(Field.CelestialAlignment.State.Lightning));
		Assert.True(Engine.RunUntil(() => CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Lightning, 300));
		Assert.Empty(Engine.Errors);
	}

	// The measure help: Help on the turn menu shows a tab for each filled measure (and its modifier) in place of the
	// menu; Cancel brings the menu back.
	[Fact]
	public void HelpOnTheTurnMenuDescribesTheMeasuresUntilCancelled()
	{
		CombatMain main = EnterCombat();
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		main.interruptionQueue.QueueImmediateInterruption(new StaveInterruption(false) { staveAction = ItemNamed("[Stave Action] Encore"),
			performer = main.GetActiveCharCombatant(), staves = new List<Stave> { main.playerStave }, targetCount = 1 });
		main.interruptionQueue.EndCurrentInterruption();
		Assert.True(Engine.RunUntil(() => main.playerStave.GetMeasure(1).Name == "[Measure Effect] Encore+" && MenuShows(main), 600), "staves " + Errors());
		var tabs = Build.Get<List<MeasureHelpTab>>(main.ui.GetComponent<CombatCallForHelp>(), "helpTabs");
		Press("Help");
		Assert.Equal(new[] { "PlayerStaveHelp-1", "PlayerStaveHelp0", "PlayerStaveHelp1" }, tabs.Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.Equal("Encore+", Build.Get<TMPro.TextMeshProUGUI>(Build.Get<BarEffectWindow>(tabs[2], "effectWindow"), "effectName").text);
		Assert.Equal("Empower", Build.Get<TMPro.TextMeshProUGUI>(Build.Get<BarEffectWindow>(tabs[2], "modifierWindow"), "effectName").text);
		Assert.False(main.ui.turnMenu.gameObject.activeInHierarchy);
		Press("Cancel");
		Assert.True(Engine.RunUntil(() => main.ui.turnMenu.gameObject.activeInHierarchy, 60), "no menu " + Errors());
		Assert.DoesNotContain(tabs, t => t.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	// Freebees: with the patch on, merch that comes back (here always) is handed back after the action.
	[Fact]
	public void TheFreebeesPatchGivesBackTheStockMerchSpent()
	{
		beforeCombat = party => CommonObjects.GetInventory().AddAndEquipIfNotOwned("[Patch] Free Refill", party.ActiveChar().characterIndex, 0);
		CombatMain main = EnterCombat();
		Build.Set(main.special, "freebeesChance", 1f);
		CommonObjects.GetInventory().AddItem("[Merch] Energy Drink");
		Party party = CommonObjects.GetParty();
		int stock = party.GetCurrentStock();
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
		Press("UIVertical");
		Press("Submit");
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => party.GetCurrentStock() == stock - 1, 300), "not spent " + Errors());
		Assert.True(Engine.RunUntil(() => party.GetCurrentStock() == stock, 300), "not given back " + Errors());
		Assert.Empty(Engine.Errors);
	}

	// Stave placement rules: measures go from the marker on, wrapping past the last slot; a measure placed on a locked
	// slot only breaks the lock, leaving the locked measure in place.
	[Fact]
	public void PlacementWrapsFromTheMarkerAndALockedSlotOnlyLosesItsLock()
	{
		CombatMain main = EnterCombat();
		Assert.True(Engine.RunUntil(() => MenuShows(main), 1200), "no turn " + Errors());
		StaveInterruption Place(string action, WorldCombatant performer) => new StaveInterruption(false) { staveAction = ItemNamed(action),
			performer = performer, staves = new List<Stave> { main.playerStave }, targetCount = 1 };
		WorldCombatant faye = main.GetActiveCharCombatant();
		main.interruptionQueue.QueueImmediateInterruption(Place("[Stave Action] Encore", faye));
		main.interruptionQueue.QueueImmediateInterruption(Place("[Stave Action] Encore", faye));
		main.interruptionQueue.QueueImmediateInterruption(Place("[Stave Action] Venom Lock", main.targeting.GetEnemies()[0].WorldComb));
		main.interruptionQueue.EndCurrentInterruption();
		Assert.True(Engine.RunUntil(() => main.playerStave.GetMeasure(3).Name == "[Measure Effect] Encore+", 900), "staves " + Errors());
		Settle(main, 120);
		Assert.Equal("[Measure Effect] Venom", main.playerStave.GetMeasure(0).Name);
		Assert.Equal("[Modifier] Clear", main.playerStave.GetModifier(0).Name);
		Assert.Equal(new[] { "Encore+", "Encore+", "Encore+" }, new[] { 1, 2, 3 }.Select(i => main.playerStave.GetMeasure(i).LookupValue("DisplayName")));
		Assert.Empty(Engine.Errors);
	}
}

