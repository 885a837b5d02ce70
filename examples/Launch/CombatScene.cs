// The start: the Combat scene's objects (CombatMain with its parts and the turn menu's state machine, the staves,
// the character slots, the combat UI, TroopBGParent) and the Addressables prefabs that combat loads (the troops,
// the backgrounds, the effect animations and the stave animations), as the scene and prefab files hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using ArticyEnums;
using Audio;
using Combat;
using Combat.UI;
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.UI;
using B = global::Build;

public static class CombatScene
{
	// Addressables keys of the troops and the background that the field's encounters name.
	public const string PythonTroop = "Troops/Slimes";
	public const string ShrubTroop = "Troops/Shrubs";
	public const string ConchonkoTroop = "Troops/Conchonko";
	public const string BigPythonTroop = "Troops/Big Python";
	public const string Background = "Backgrounds/Town";

	public static void Build()
	{
		RegisterPrefabs();

		// The staves start first: CombatMain reads their measures in its Start.
		Stave playerStave = Stave("PlayerStave", TeamLuke.Player);
		Stave enemyStave = Stave("EnemyStave", TeamLuke.Enemy);
		playerStave.otherStave = enemyStave;
		enemyStave.otherStave = playerStave;
		playerStave.gameObject.SetActive(true);
		enemyStave.gameObject.SetActive(true);

		GameObject root = B.Object("CombatMain");
		root.tag = "CombatMain";
		CombatMain main = root.AddComponent<CombatMain>();
		foreach (Type t in new[] { typeof(InterruptionQueue), typeof(Swapping), typeof(Targeting), typeof(SpecialProperties),
			typeof(Pets), typeof(EffectAnims), typeof(CombatEnemyAI), typeof(Performances) })
			root.AddComponent(t);
		Fill(root, 2);
		B.Set(main, "enemySwapDuration", 0.5f);
		B.Set(main, "playerTurnFMODNick", "PlayerTurn");
		B.Set(main, "runDuration", 0.5f);
		B.Set(main, "escapeActionItemName", "[Action] Escape");
		B.Set(main, "lifeLeechActionItemName", "[Action] Life Leech Heal");
		B.Set(root.GetComponent<Swapping>(), "playerSwapDuration", 0.25f);
		B.Set(root.GetComponent<Pets>(), "petBonusName", "Pet Bonus");
		B.Set(root.GetComponent<Pets>(), "pets", new StringGameObjectDictionary { { "Cuttlebuddy", Pet("Cuttlebuddy", root.transform) } });
		SpecialProperties special = root.GetComponent<SpecialProperties>();
		B.Set(special, "basketballMaxPoints", 10);
		B.Set(special, "freebeesChance", 0.25f);
		foreach (string list in new[] { "hotTakeActionNames", "arhythmicActions" })
			B.Set(special, list, new List<string>());
		Performances perfs = root.GetComponent<Performances>();
		main.perfs = perfs;
		B.Set(perfs, "main", main);
		B.Set(perfs, "performanceBgs", new StringGameObjectDictionary { { "Stage Lights", Engine.CreatePrefab(() => B.Object("Stage Lights", null, typeof(Animator))) } });
		B.Set(perfs, "flybyPortraits", new List<Image>());
		B.Set(perfs, "barEffectClearName", "[Stave Action] Clear");
		B.Set(perfs, "perfReviveActionName", "[Action] Revive");
		EffectAnims effects = root.GetComponent<EffectAnims>();
		B.Set(effects, "main", main);
		TurnMenuStates(root);
		main.playerStave = playerStave;
		main.enemyStave = enemyStave;
		root.SetActive(true);

		GameObject troopParent = B.Object("TroopBGParent");
		troopParent.tag = "TroopBGParent";
		troopParent.SetActive(true);
		B.Child<MusicPlayer>("Combat", null).gameObject.SetActive(true);

		main.chars = new List<CombatCharacter>();
		for (int i = 0; i < GlobalScene.CharNames.Length; i++)
		{
			GameObject slot = B.Object(GlobalScene.CharNames[i] + "Slot");
			slot.transform.position = new Vector3(-3f - i, -i, 0f);
			GameObject ch = B.Object(GlobalScene.CharNames[i] + "Combat", slot.transform, typeof(CombatCharacter), typeof(ActionBar), typeof(AnimationEvents));
			FieldScene.Entity(ch);
			WorldCombatant wc = ch.GetComponent<WorldCombatant>();
			wc.team = TeamLuke.Player;
			// The party shares one action bar (the first slot's): whoever is swapped in acts on it.
			wc.actionBar = i == 0 ? ch.GetComponent<ActionBar>() : main.chars[0].GetComponent<WorldCombatant>().actionBar;
			wc.selfStave = main.playerStave;
			wc.runDestinationOffset = new Vector3(2f, 0f, 0f);
			Fill(ch, 1);
			main.chars.Add(ch.GetComponent<CombatCharacter>());
			slot.SetActive(true);
		}

		// The intro: the encounter's sound and battle music (Encounter.* variables); once the party and the troop have run
		// in, the battle starts.
		GameObject intro = Cutscene("IntroCutscene", null, "PlayFMOD([var=Encounter.Sfx]); PlayMusic([var=Encounter.MusicPlayer], [var=Encounter.MusicTrack]); "
			+ "SendMessage(Resume,,CombatMain)@0.75");
		intro.GetComponent<DialogueSystemTrigger>().trigger = DialogueSystemTriggerEvent.OnStart;
		intro.SetActive(true);
		main.ui = CombatUI(main);
		B.Set(main, "exitToTitle", ExitToTitle());
		main.ui.gameObject.SetActive(true);
	}

	static Stave Stave(string name, TeamLuke team)
	{
		GameObject go = B.Object(name, null, typeof(RectTransform));
		Stave stave = go.AddComponent<Stave>();
		Fill(go, 1);
		stave.team = team;
		B.Set(stave, "barEffectXScale", team == TeamLuke.Player ? 1f : -1f);
		stave.stavePositions = new List<RectTransform>();
		stave.staveCenterPositions = new List<RectTransform>();
		List<GameObject> selections = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			stave.stavePositions.Add(B.Child<RectTransform>("Slot" + i, go.transform));
			stave.staveCenterPositions.Add(B.Child<RectTransform>("Center" + i, go.transform));
			selections.Add(B.Object("Selection" + i, go.transform));
			stave.stavePositions[i].gameObject.SetActive(true);
			stave.staveCenterPositions[i].gameObject.SetActive(true);
		}
		B.Set(stave, "selectionEffects", selections);
		return stave;
	}

	static CombatUI CombatUI(CombatMain main)
	{
		GameObject go = B.Object("CombatUI", null, typeof(RectTransform), typeof(Canvas));
		CombatUI ui = go.AddComponent<CombatUI>();
		go.AddComponent<CombatCallForHelp>();
		ui.canvas = go.GetComponent<RectTransform>();
		ui.turnMenu = TurnMenu(go.transform, main);
		ui.playerActionBar = Slider("PlayerActionBar", go.transform);
		ui.petActionBar = Slider("PetActionBar", go.transform);
		ui.enemyActionBar = Slider("EnemyActionBar", go.transform);
		ui.glamBar = B.Child<LiveNumberBar>("GlamBar", go.transform);
		ui.glamBar.gameObject.AddComponent<Animator>();
		Fill(ui.glamBar.gameObject, 1);
		B.Set(ui.glamBar, "sliderAnimatingSpeed", 100f);
		ui.cursorTemplate = B.Object("Cursor", go.transform, typeof(RectTransform));
		Fill(go, 3);
		ui.namePlateShowTime = 1f;
		ui.namePlateDelayTime = 0.25f;
		ui.charPanels = new List<CharacterPanel>();
		for (int i = 0; i < 3; i++)
		{
			CharacterPanel panel = B.Child<CharacterPanel>("CharacterPanel" + i, go.transform);
			panel.gameObject.AddComponent<Animator>();
			Fill(panel.gameObject, 2);
			B.Set(panel, "characterIndex", i);
			foreach (string bar in new[] { "lifeBar", "hypeBar" })
				B.Set(B.Get<LiveNumberBar>(panel, bar), "sliderAnimatingSpeed", 100f);
			ui.charPanels.Add(panel);
		}
		ui.playlistMenuItems = new List<PlaylistMenuItem>();
		for (int i = 0; i < 3; i++)
		{
			PlaylistMenuItem item = B.Child<PlaylistMenuItem>("Playlist" + i, ui.playlistContainer.transform);
			Fill(item.gameObject, 1);
			ui.playlistMenuItems.Add(item);
		}
		B.Set(ui.directSwapUI, "slices", new List<DirectSwapCharacter>());
		ui.enemyActionBarParent.gameObject.SetActive(true);
		DamageTemplate(ui.normalDamageTemplate);
		DamageTemplate(ui.staveDamageTemplate);
		VictoryWindow(ui.victoryWindow, main);
		GameOver(go.transform);
		foreach (Transform child in go.transform)
			if (child.gameObject != ui.turnMenu.gameObject && child.gameObject != ui.victoryWindow.gameObject
				&& child.gameObject != ui.cursorTemplate && child.gameObject != ui.enemyActionBar.gameObject && child.name != "GameOverUI" && child.name != "namePlateContainer"
				&& child.name != "keyUI")
				child.gameObject.SetActive(true);
		HelpTabs(go.GetComponent<CombatCallForHelp>(), main);
		return ui;
	}

	// The measure help: a tab for the bar (-1) and each measure of both staves, hidden until help is called.
	static void HelpTabs(CombatCallForHelp help, CombatMain main)
	{
		List<MeasureHelpTab> tabs = new List<MeasureHelpTab>();
		List<Selectable> row = new List<Selectable>();
		foreach (Stave stave in new[] { main.playerStave, main.enemyStave })
			for (int i = -1; i < 4; i++)
			{
				MeasureHelpTab tab = B.Child<MeasureHelpTab>(stave.name + "Help" + i, help.transform);
				row.Add(tab.gameObject.AddComponent<Selectable>());
				Fill(tab.gameObject, 2);
				B.Set(tab, "measureIndex", i);
				B.Set(tab, "stave", stave);
				// The measure's window shows on the tab, the modifier's in its bottom part.
				B.Get<BarEffectWindow>(tab, "modifierWindow").transform.SetParent(B.Get<GameObject>(tab, "bottomContainer").transform, false);
				B.Get<BarEffectWindow>(tab, "effectWindow").gameObject.SetActive(true);
				B.Get<BarEffectWindow>(tab, "modifierWindow").gameObject.SetActive(true);
				tabs.Add(tab);
			}
		B.Set(help, "helpTabs", tabs);
		// The tabs side by side, the player's stave then the enemy's.
		B.Chain(true, row.ToArray());
		B.Get<Animator>(help, "helpDarken").gameObject.AddComponent<AnimatorStates>()
			.State("Idle").State("Active").Move("Idle", "?Active", "Active").Move("Active", "!Active", "Idle");
	}

	// The turn menu's controller on the CombatMain object; a move from several states is a move from each.
	static void TurnMenuStates(GameObject go)
	{
		// Cancel in a menu below the turn menu goes back (BackButton) and calls the state's OnBack.
		MerchMenuBehavior merch = null;
		MixMenuBehavior mix = null;
		TargetingBehavior targeting = null;
		AnimatorStates s = go.AddComponent<AnimatorStates>()
			.State("Waiting").State("PlayerTurn", B.Behaviour<PlayerTurnBehavior>)
			.State("MerchMenu", () => merch = B.Behaviour<MerchMenuBehavior>(), () => B.Back(() => merch.OnBack()))
			.State("MixMenu", () => mix = B.Behaviour<MixMenuBehavior>(), () => B.Back(() => mix.OnBack()))
			.State("Targeting", () => targeting = B.Behaviour<TargetingBehavior>(), () => B.Back(() => targeting.OnBack()))
			.State("Queueing", B.Behaviour<QueueingBehavior>).State("Done", B.Behaviour<DoneBehavior>);
		void On(string from, string condition, string to)
		{
			foreach (string f in from.Split(','))
				s.Move(f, condition, to);
		}
		const string menus = "PlayerTurn,MerchMenu,MixMenu,Targeting";
		On("Waiting", "?ActionBarFull", "PlayerTurn");
		On("Waiting,Queueing", "Swap", null);
		On(menus, "Swap", "PlayerTurn");
		On("PlayerTurn", "?MerchMenu", "MerchMenu");
		On("PlayerTurn", "?MixMenu", "MixMenu");
		On("PlayerTurn,MerchMenu,MixMenu", "Targeting", "Targeting");
		On("MerchMenu,MixMenu", "BackButton", "PlayerTurn");
		On("Targeting", "Queueing", "Queueing");
		On("Targeting", "MixAnother", "MixMenu");
		On("Targeting", "BackButton ?MixMenu", "MixMenu");
		On("Targeting", "BackButton ?MerchMenu", "MerchMenu");
		On("Targeting", "BackButton", "PlayerTurn");
		On("Queueing,Waiting", "Restart", "Waiting");
		On("Waiting,Queueing," + menus, "Done", "Done");
	}

	static Slider Slider(string name, Transform parent)
	{
		GameObject go = B.Object(name, parent, typeof(Slider), typeof(StaveSlider), typeof(Animator));
		Fill(go, 1);
		foreach (Transform child in go.transform)
			child.gameObject.SetActive(true);
		return go.GetComponent<Slider>();
	}

	static void DamageTemplate(GameObject template)
	{
		template.AddComponent(template.name == "staveDamageTemplate" ? typeof(StaveDamageNumber) : typeof(DamageNumber));
		template.AddComponent<RectTransform>();
		Fill(template, 1);
		B.Child<TextMeshProUGUI>("Text", template.transform).gameObject.SetActive(true);
		DamageHealing2DDictionary colors = new DamageHealing2DDictionary();
		// Damage white (hype blue), healing green (hype cyan), as the numbers are drawn.
		foreach (DamageHealing dh in Enum.GetValues(typeof(DamageHealing)))
			colors[dh] = new FormulaApplicationColorDictionary { { FormulaApplication.Life, dh == DamageHealing.Healing ? new Color(0.4f, 1f, 0.4f) : Color.white },
				{ FormulaApplication.Hype, dh == DamageHealing.Healing ? new Color(0.4f, 1f, 1f) : new Color(0.6f, 0.6f, 1f) } };
		B.Set(template.GetComponent<DamageNumber>(), "colors", colors);
		B.Set(template.GetComponent<DamageNumber>(), "duration", 0.5f);
		if (template.GetComponent<StaveDamageNumber>() != null)
		{
			B.Set(template.GetComponent<StaveDamageNumber>(), "fountainCount", 3);
			B.Set(template.GetComponent<StaveDamageNumber>(), "fountainParamName", "Fountain");
		}
	}

	// The turn menu: a list of boxes (each a button that clicks its TurnMenuItem) under the bank and list control.
	static TurnMenu TurnMenu(Transform parent, CombatMain main)
	{
		GameObject go = B.Object("TurnMenu", parent, typeof(RectTransform), typeof(TurnMenu), typeof(TurnMenuBank), typeof(ListPositionCtrl));
		TurnMenu menu = go.GetComponent<TurnMenu>();
		menu.bank = go.GetComponent<TurnMenuBank>();
		menu.listControl = go.GetComponent<ListPositionCtrl>();
		Fill(go, 3);
		B.Inside(menu, "stockVitalsWindow", "stockVitalsText");
		menu.listControl.listType = ListPositionCtrl.ListType.Linear;
		menu.listControl.listBank = menu.bank;
		ListBox[] boxes = new ListBox[11];
		for (int i = 0; i < boxes.Length; i++)
		{
			GameObject box = B.Object("Box" + i, go.transform, typeof(ListBox), typeof(TurnMenuItem), typeof(Button));
			Fill(box, 1);
			B.Get<Animator>(box.GetComponent<TurnMenuItem>(), "effectAnim").gameObject.AddComponent<Outline>();
			Button button = box.GetComponent<Button>();
			button.onClick = new UnityEvent();
			TurnMenuItem item = box.GetComponent<TurnMenuItem>();
			button.onClick.AddListener(item.OnClick);
			boxes[i] = box.GetComponent<ListBox>();
		}
		for (int i = 0; i < boxes.Length; i++)
			boxes[i].GetComponent<Button>().navigation = new Navigation {
				selectOnUp = i > 0 ? boxes[i - 1].GetComponent<Button>() : null,
				selectOnDown = i < boxes.Length - 1 ? boxes[i + 1].GetComponent<Button>() : null };
		menu.listControl.listBoxes = boxes;
		BarEffectWindow bar = menu.itemWindow.barWindow;
		ModifierGameObjectDictionary icons = new ModifierGameObjectDictionary();
		foreach (ModBehavior mb in Enum.GetValues(typeof(ModBehavior)))
			icons[mb] = B.Object(mb + "Icon", bar.transform);
		B.Set(bar, "modIcons", icons);
		foreach (Transform child in go.transform)
			child.gameObject.SetActive(true);
		return menu;
	}

	static void VictoryWindow(VictoryWindow window, CombatMain main)
	{
		B.Set(window, "main", main);
		B.Set(window, "currencySymbol", "$");
		Button cont = B.Get<Button>(window, "victoryContinue");
		cont.onClick = new UnityEvent();
		cont.onClick.AddListener(window.ContinueButtonClick);
		ExperienceBar bar = B.Get<ExperienceBar>(window, "EXPBar");
		B.Set(bar, "sliderAnimatingSpeed", 200f);
		B.Set(bar, "levelUpSound", "LevelUp");
		foreach (Transform child in window.transform)
			child.gameObject.SetActive(true);
		foreach (Transform child in bar.transform)
			child.gameObject.SetActive(true);
		// The level-up message shows only when the bar crosses a level.
		B.Get<GameObject>(bar, "levelUpMessage").SetActive(false);
		// The window's controller: it enters VictoryIdle once the window shows (its intro played), with the continue
		// button selected.
		window.gameObject.AddComponent<Animator>();
		window.gameObject.AddComponent<AnimatorStates>()
			.State("Intro")
			.State("VictoryIdle", () => { SelectOnEnter s = B.Behaviour<SelectOnEnter>(); s.target = cont.gameObject; return s; },
				B.Behaviour<VictoryIdleBehavior>)
			.Move("Intro", null, "VictoryIdle");
	}

	// The game-over screen: two buttons (retry from the slot, quit to title) whose click cutscene performs the choice.
	static void GameOver(Transform parent)
	{
		GameObject go = B.Object("GameOverUI", parent, typeof(GameOverUI));
		GameOverUI over = go.GetComponent<GameOverUI>();
		B.Set(over, "clickCutscene", Cutscene("ClickCutscene", go.transform, "SendMessage(PerformButtonAction,,GameOverUI)"));
		Button[] buttons = new Button[2];
		for (int i = 0; i < 2; i++)
		{
			int action = i;
			Button button = buttons[i] = B.Child<Button>(i == 0 ? "Retry" : "Title", go.transform);
			button.onClick = new UnityEvent();
			button.onClick.AddListener(() => over.OnClick(action));
			button.gameObject.SetActive(true);
		}
		// Retry takes the focus as the screen shows.
		B.Set(buttons[0].gameObject.AddComponent<StealFocus>(), "onEnable", true);
		B.Chain(false, buttons);
	}

	static ExitToTitle ExitToTitle()
	{
		GameObject go = B.Object("ExitToTitle", null, typeof(ExitToTitle));
		Fill(go, 1);
		B.Set(go.GetComponent<ExitToTitle>(), "holdMinimumTime", 0.5f);
		go.SetActive(true);
		return go.GetComponent<ExitToTitle>();
	}

	static GameObject Pet(string name, Transform parent)
	{
		GameObject go = B.Object(name, parent, typeof(Pet), typeof(ActionBar));
		WorldCombatant wc = go.GetComponent<WorldCombatant>();
		wc.team = TeamLuke.Player;
		wc.actionBar = go.GetComponent<ActionBar>();
		return go;
	}

	// An object whose DialogueSystemTrigger plays the sequence when it is switched on, as the cutscene prefabs do.
	public static GameObject Cutscene(string name, Transform parent, string sequence)
	{
		GameObject go = B.Object(name, parent, typeof(DialogueSystemTrigger));
		DialogueSystemTrigger trigger = go.GetComponent<DialogueSystemTrigger>();
		trigger.trigger = DialogueSystemTriggerEvent.OnEnable;
		trigger.sequence = sequence;
		return go;
	}

	static void RegisterPrefabs()
	{
		Addressables.RegisterPrefab(PythonTroop, () => Troop("[Enemy] Python"));
		Addressables.RegisterPrefab(ShrubTroop, () => Troop("[Enemy] Shrubbusher", "[Enemy] Shrubbusher"));
		Addressables.RegisterPrefab(ConchonkoTroop, ConchonkoTroopPrefab);
		Addressables.RegisterPrefab(BigPythonTroop, () => Troop("[Enemy] Big Python"));
		Addressables.RegisterPrefab(Background, () => B.Object(Background));
		Addressables.RegisterPrefab("Effect Hit", () => EffectAnimation("Play", "DamageNumbers"));
		// A performance's clip first raises the stage, then hits.
		Addressables.RegisterPrefab("Effect Performance", () => EffectAnimation("Play", "EnablePerformance", "Play", "DamageNumbers"));
		foreach (string key in new[] { "BeatFind", "InkDrop" })
			Addressables.RegisterPrefab(key, () => EffectAnimation());
		foreach (string key in new[] { "Stave Clear", "Measure Venom", "Measure Encore", "Measure Bomb", "Bar Amped", "Bar Feedback", "Modifier Empower", "Modifier Lock" })
			Addressables.RegisterPrefab(key, StaveAnimation);
	}

	// A troop: its enemies (tagged CombatEnemy) and its cutscenes, which call CombatMain as the cutscene sequences do.
	static GameObject Troop(params string[] enemies)
	{
		GameObject go = B.Object("Troop", null, typeof(Troop), typeof(CombatCutscenes));
		Troop troop = go.GetComponent<Troop>();
		CombatCutscenes cutscenes = go.GetComponent<CombatCutscenes>();
		troop.cutscenes = cutscenes;
		// Leaving stops the battle music and resumes the area's.
		const string backToField = "SendMessage(StopMusic,,[var=Encounter.MusicPlayer]); SendMessage(ResumeMusic,,MainMusicPlayer); ";
		cutscenes.victoryCutscene = Cutscene("VictoryCutscene", go.transform, "PlayMusic([var=Encounter.MusicPlayer], [var=Encounter.MusicVictory]); "
			+ "SendMessage(ShowVictoryWindow,,CombatMain)@0.5");
		// The run leaves after the party's run (CombatMain's runDuration, 0.5 s) has ended.
		cutscenes.runCutscene = Cutscene("RunCutscene", go.transform, backToField + "SendMessage(ExitCombat,,CombatMain)@0.75; SetActive(ExitCombatPreFade,true)@0.75");
		cutscenes.gameOverCutscene = Cutscene("GameOverCutscene", go.transform, "SetActive(GameOverUI,true)@0.5");
		// Back in the field, the exit plays the troop's pre-fade cutscene (the bridge's copy under the field), which
		// starts the player's post-combat blink.
		cutscenes.exitCutscene = Cutscene("ExitCutscene", go.transform, backToField + "SendMessage(ExitCombat,,CombatMain); SetActive(ExitCombatPreFade,true)");
		cutscenes.exitCombatPreFade = Engine.CreatePrefab(() => Cutscene("ExitCombatPreFade", null, "SendMessage(ActivatePostCombat,,Player)"));
		for (int i = 0; i < enemies.Length; i++)
			TroopEnemy(enemies[i], go.transform, i).SetActive(true);
		go.SetActive(true);
		return go;
	}

	static GameObject TroopEnemy(string item, Transform parent, int i)
	{
		GameObject e = B.Object(item.Substring(8), parent, typeof(Enemy), typeof(ActionBar), typeof(AnimationEvents));
		e.tag = "CombatEnemy";
		FieldScene.Entity(e);
		e.transform.position = new Vector3(3f + i, 1f - i, 0f);
		Enemy enemy = e.GetComponent<Enemy>();
		B.Set(enemy, "enemyArticyName", item);
		B.Set(enemy, "enemyStaveOffset", 0.5f * i);
		B.Set(enemy, "minions", new List<Minion>());
		B.Set(enemy, "swappableEnemies", new List<SwappableEnemy>());
		B.Set(enemy, "key", B.Object("Key", e.transform));
		enemy.keySprite = e.transform;
		WorldCombatant wc = e.GetComponent<WorldCombatant>();
		wc.team = TeamLuke.Enemy;
		wc.actionBar = e.GetComponent<ActionBar>();
		wc.runDestinationOffset = new Vector3(2f, 0f, 0f);
		return e;
	}

	// Conchonko, with its two forms (each under a place of its own, the places trading positions on a swap) and a
	// spot where it calls Zeen out as its minion; beside it the training dummy, which watches the party's turns.
	static GameObject ConchonkoTroopPrefab()
	{
		GameObject go = Troop("[Enemy] Conchonko", "[Enemy] Nel Dummy");
		Enemy conch = go.transform.Find("Conchonko").GetComponent<Enemy>();
		string[] forms = { "[Enemy] Conchonko", "[Enemy] Puffed Conchonko" };
		for (int i = 0; i < forms.Length; i++)
		{
			GameObject place = B.Object("Place" + i, conch.transform);
			place.transform.position = conch.transform.position + new Vector3(0f, 3f * i, 0f);
			GameObject form = B.Object(forms[i].Substring(8) + " Form", place.transform, typeof(SwappableEnemy), typeof(WorldCombatant));
			B.Set(form.GetComponent<SwappableEnemy>(), "enemyArticyName", forms[i]);
			form.GetComponent<SwappableEnemy>().parentCombatant = conch.GetComponent<WorldCombatant>();
			form.GetComponent<WorldCombatant>().team = TeamLuke.Enemy;
			B.Get<List<SwappableEnemy>>(conch, "swappableEnemies").Add(form.GetComponent<SwappableEnemy>());
			place.SetActive(true);
			form.SetActive(true);
		}
		GameObject spot = B.Object("MinionSpot", go.transform, typeof(Minion), typeof(DialogueSystemTrigger));
		spot.transform.position = new Vector3(5f, 0f, 0f);
		spot.GetComponent<DialogueSystemTrigger>().trigger = DialogueSystemTriggerEvent.OnUse;
		Minion minion = spot.GetComponent<Minion>();
		B.Set(minion, "source", B.Object("Source", spot.transform).transform);
		B.Set(minion, "prefab", Engine.CreatePrefab(() =>
		{
			GameObject zeen = TroopEnemy("[Enemy] Zeen", null, 2);
			zeen.SetActive(true);
			return zeen;
		}));
		B.Set(minion, "diaTrig", spot.GetComponent<DialogueSystemTrigger>());
		B.Get<List<Minion>>(conch, "minions").Add(minion);
		spot.SetActive(true);
		return go;
	}

	// An effect animation: a hit's clip fires the "DamageNumbers" animation event when it plays.
	static GameObject EffectAnimation(params string[] events)
	{
		GameObject go = B.Object("EffectAnimation", null, typeof(Animator), typeof(EffectAnimation), typeof(AnimationEvents), typeof(ClipEvents));
		go.GetComponent<ClipEvents>().events = events;
		// The placeholder clip has no length: the effect is held 0.1 s past it, as long as the clip would play.
		go.GetComponent<EffectAnimation>().leadupTime = -0.1f;
		go.SetActive(true);
		return go;
	}

	static GameObject StaveAnimation()
	{
		GameObject go = B.Object("StaveAnimation", null, typeof(RectTransform), typeof(Animator), typeof(StaveAnimation), typeof(AddressableInstance));
		Fill(go, 1);
		go.GetComponent<StaveAnimation>().animator = go.GetComponent<Animator>();
		go.GetComponent<StaveAnimation>().harmonyEffect = null;
		go.GetComponent<Animator>().SetInteger("BombCount", 3);
		go.SetActive(true);
		return go;
	}

	// Gives every unset inspector field that holds a GameObject, a Transform or a component a child object of its own
	// (a child named after the field, with that component), as the scene file's UI objects are; own components get
	// theirs in turn, down to the given depth. Lists and fields that point elsewhere are set by the builders.
	public static void Fill(GameObject go, int depth)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			FillFields(mb, depth);
	}

	static void FillFields(Component c, int depth)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool serialized = f.IsPublic ? !f.IsNotSerialized : f.GetCustomAttribute<SerializeField>() != null;
				if (!serialized || f.GetValue(c) as UnityEngine.Object != null)
					continue;
				if (f.FieldType == typeof(GameObject))
					f.SetValue(c, B.Object(f.Name, c.transform));
				else if (f.FieldType == typeof(Transform) || f.FieldType == typeof(RectTransform))
				{
					// Places and parents are active; GameObjects (effects, windows) start hidden.
					Transform place = f.FieldType == typeof(Transform) ? B.Object(f.Name, c.transform).transform : B.Child<RectTransform>(f.Name, c.transform);
					place.gameObject.SetActive(true);
					f.SetValue(c, place);
				}
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && depth > 0
					&& f.FieldType.Namespace != "Combat")
				{
					Component child = B.Object(f.Name, c.transform, f.FieldType).GetComponent(f.FieldType);
					f.SetValue(c, child);
					// Texts, images and bars show; windows and effects (animators, GameObjects) start hidden.
					if (child is TextMeshProUGUI || child is Image || child is Slider || child is LiveNumberBar)
						child.gameObject.SetActive(true);
					if (child is MonoBehaviour)
						FillFields(child, depth - 1);
					foreach (Transform grand in child.transform)
						grand.gameObject.SetActive(true);
				}
			}
		if (c is ItemWindow window)
			B.Sections(window);
	}
}

// Plays an animation clip's events as Unity does: when the Animator enters a state, the named methods are sent to
// the object's components (the clip's AnimationEvents). events holds state, method, state, method, ... (a method
// written "Method:arg" takes the event's string argument).
public class ClipEvents : MonoBehaviour
{
	public string[] events = new string[0];
	Animator animator;
	bool[] entered;

	void Awake()
	{
		animator = GetComponent<Animator>();
		entered = new bool[events.Length / 2];
	}

	void LateUpdate()
	{
		for (int i = 0; i < events.Length; i += 2)
		{
			bool inState = animator.GetCurrentAnimatorStateInfo(0).IsName(events[i]);
			string[] call = events[i + 1].Split(':');
			Type[] parameters = call.Length > 1 ? new[] { typeof(string) } : Type.EmptyTypes;
			if (inState && !entered[i / 2])
				foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				{
					MethodInfo m = mb.GetType().GetMethod(call[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
					if (m != null)
						m.Invoke(mb, call.Length > 1 ? new object[] { call[1] } : null);
				}
			entered[i / 2] = inState;
		}
	}
}

// Selects its target as its state is entered (the victory window's continue button).
public class SelectOnEnter : StateMachineBehaviour
{
	public GameObject target;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UIHelper.SelectObject(target);
	}
}
