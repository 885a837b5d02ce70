// The start: the Global scene's objects (Dialogue Manager, Save System, GlobalMain and its parts, CoreObjects,
// PlayTimer, EventSystem), as the scene file holds them.
using System;
using System.Collections.Generic;
using System.IO;
using Audio;
using Core;
using Gamestore;
using Global;
using Global.UI;
using Launch;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using Rewired.Integration.UnityUI;
using Saving;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

/// <summary>
/// Recreates the Global scene in code: the Dialogue Manager with a merged database, the save
/// system, the event system, and GlobalMain with its core objects, damage calculator, loaders,
/// audio, input, saving and global UI. Build.Object makes inactive objects, so Build sets every
/// field first. It then switches on GlobalMain's children before GlobalMain itself, so components
/// wake with their references in place. CoreObjects is built twice, once live and once as the
/// prefab GlobalMain keeps, and CharNames and Classes give each character's data by position.
/// </summary>
public static class GlobalScene
{
	/// <summary>
	/// The position in this array is the characterIndex, and the first name is the party's starting
	/// character.
	/// </summary>
	public static readonly string[] CharNames = { "Faye", "Ian", "Briff" };
	// Each character's classes (the class items' CodeName); the first is the default class.
	public static readonly string[][] Classes = { new[] { "Well-toned", "Tuner", "Sampler" }, new[] { "Tuner" }, new[] { "Headbanger" } };

	public static void Build()
	{
		// The Dialogue Manager and save system are built and woken before everything else.
		BuildDialogueManager();
		BuildSaveSystem();

		// The event system uses Rewired's input module and is active from the start.
		GameObject events = global::Build.Object("EventSystem", null, typeof(EventSystem), typeof(RewiredStandaloneInputModule));
		events.SetActive(true);

		GameObject timerObject = global::Build.Object("PlayTimer", null, typeof(PlayTimer));
		GameObject main = global::Build.Object("GlobalMain");
		main.tag = "GlobalMain";
		GlobalMain global = main.AddComponent<GlobalMain>();
		// The live CoreObjects is a root object of its own and is switched on here. corePrefab is
		// a second, separate tree made by the same method.
		global.core = BuildCoreObjects();
		global.core.gameObject.SetActive(true);
		global.playTimer = timerObject.GetComponent<PlayTimer>();
		global::Build.Set(global, "corePrefab", Engine.CreatePrefab(() => {
			GameObject prefab = BuildCoreObjects().gameObject;
			prefab.SetActive(true);
			return prefab;
		}));

		Transform t = main.transform;
		global.damCalc = BuildDamageCalculator(t);
		global.assetLoader = global::Build.Child<AssetLoader>("AssetLoader", t);
		global::Build.Set(global.assetLoader, "globalAddressableLabel", "global");
		global::Build.Set(global.assetLoader, "hotTipVideos", new StringVideoDictionary());
		// Each hot tip video is an addressable reference whose address is the same string as its
		// key.
		foreach (string clip in new[] { "HotTipDashing", "HotTipSwapping" })
			global::Build.Get<StringVideoDictionary>(global.assetLoader, "hotTipVideos")[clip] = new AssetReferenceT<UnityEngine.Video.VideoClip>(clip);
		global.gameStrings = global::Build.Child<GameStrings>("GameStrings", t);
		global.fmodSoundEvents = global::Build.Child<FMODSoundEvents>("FMODSoundEvents", t);
		global.fmodSoundEvents.nicknameDatabase = SoundNicknames();
		global.mainMusicPlayer = global::Build.Child<MusicPlayer>("MainMusicPlayer", t);
		global.titleMusicPlayer = global::Build.Child<MusicPlayer>("TitleMusicPlayer", t);
		global.rewired = global::Build.Child<RewiredControllerMode>("Rewired", t);
		foreach (string table in new[] { "keyboardGlyphs", "xboxGlyphs", "dualShockGlyphs", "dualSenseGlyphs", "switchGlyphs" })
			global::Build.Set(global.rewired, table, new IntegerStringDictionary());
		global.curves = global::Build.Child<AnimationCurves>("AnimationCurves", t);
		global::Build.Set(global.curves, "curvesDict", new StringAnimationCurveDictionary());
		// easeout is a two-key curve from (0,0) to (1,1).
		global::Build.Get<StringAnimationCurveDictionary>(global.curves, "curvesDict")["easeout"] = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		global.gameSaver = global::Build.Child<GameSaver>("GameSaver", t);
		global.gameSaver.metaInfoSaver = global::Build.Child<MetaInfoSaver>("SaveInfo", global.gameSaver.transform);
		global::Build.Set(global.gameSaver.metaInfoSaver, "blankSaveFileString", new LocalizedString((TableReference)"TitleStrings", (TableEntryReference)"BlankSaveFile"));
		global.quitter = global::Build.Child<Quitter>("Quitter", t);
		global.config = global::Build.Child<ConfigSettings>("ConfigSettings", t);
		global.gamestoreManager = global::Build.Child<GamestoreManager>("GamestoreManager", t);
		global.globalUI = BuildGlobalUI(t);
		global.saveMessage = global::Build.Child<SaveMessage>("SaveMessage", t);
		global::Build.Set(global.saveMessage, "autosaveMessageObject", global::Build.Object("AutosaveMessage", global.saveMessage.transform));
		global::Build.Set(global.saveMessage, "manualSaveMessageObject", global::Build.Object("ManualSaveMessage", global.saveMessage.transform));
		global::Build.Set(global.saveMessage, "timeToShow", 2f);
		// Iterating a Transform gives only its direct children, so the SaveInfo object, a
		// grandchild under GameSaver, is switched on separately next. main goes last, so
		// everything under it wakes together.
		foreach (Transform child in t)
			child.gameObject.SetActive(true);
		global.gameSaver.metaInfoSaver.gameObject.SetActive(true);
		main.SetActive(true);
	}

	// The Dialogue Manager with database.json and every database.*.json merged in; woken first.
	static void BuildDialogueManager()
	{
		GameObject go = global::Build.Object("Dialogue Manager", null, typeof(DialogueSystemController), typeof(DialogueResponses), typeof(ResponseMenuInputDelay));
		go.GetComponent<DialogueSystemController>().initialDatabase = LoadDatabase();
		go.GetComponent<ResponseMenuInputDelay>().delayInputSeconds = 0.25f;
		go.SetActive(true);
	}

	public static DialogueDatabase LoadDatabase()
	{
		// database.json is the base, and every database.*.json beside it is appended in ordinal
		// name order, so database.combat.json comes before database.seq.json. The lists are joined
		// as they are, so an entry present in two files appears twice. database.json itself does
		// not match the pattern.
		string main = Scenes.DataPath("database.json");
		DialogueDatabase db = DialogueDatabase.LoadFromFile(main);
		List<string> parts = new List<string>(Directory.GetFiles(Path.GetDirectoryName(main), "database.*.json"));
		parts.Sort(StringComparer.Ordinal);
		foreach (string part in parts)
		{
			DialogueDatabase more = DialogueDatabase.LoadFromFile(part);
			db.actors.AddRange(more.actors);
			db.items.AddRange(more.items);
			db.locations.AddRange(more.locations);
			db.variables.AddRange(more.variables);
			db.conversations.AddRange(more.conversations);
		}
		return db;
	}

	static void BuildSaveSystem()
	{
		GameObject go = global::Build.Object("Save System", null, typeof(SaveSystem), typeof(SavedGameDataStorer), typeof(DialogueSystemSaver));
		// infoSaverKey is the same string as the name of the SaveInfo object under GameSaver.
		go.GetComponent<SavedGameDataStorer>().infoSaverKey = "SaveInfo";
		// SceneTransitionManager sits under the save system and is switched on before it.
		GameObject transitions = global::Build.Object("SceneTransitionManager", go.transform, typeof(SceneTransitionManager));
		transitions.SetActive(true);
		go.SetActive(true);
	}

	// CoreObjects (inactive): CoreInit on its root, the Party (with its saver, stats cache and the characters) and
	// the Inventory. Also the core prefab that GlobalMain remakes on a restart.
	public static CoreInit BuildCoreObjects()
	{
		// The root stays inactive here. Build switches it on at once, and the prefab builder does
		// so inside CreatePrefab.
		GameObject root = global::Build.Object("CoreObjects");
		CoreInit core = root.AddComponent<CoreInit>();
		GameObject partyObject = global::Build.Object("Party", root.transform, typeof(Party), typeof(PartySaver), typeof(StatsCache));
		Party party = partyObject.GetComponent<Party>();
		party.statsCache = partyObject.GetComponent<StatsCache>();
		party.activePartyMax = 3;
		party.moneyMaximum = 999999;
		party.experiencePerLevel = 100;
		party.levelMaximum = 20;
		// 2000 comes from 100 experience per level times the level cap of 20.
		party.experienceMaximum = party.experiencePerLevel * party.levelMaximum;
		party.enemyEXPLevelScaling = new List<float>();
		party.restockBaseCost = 10;
		party.restockMultipliers = new List<float>();
		// Each per-level list has levelMaximum + 1 entries, for levels 0 to 20. Enemy EXP scaling
		// is 1 at every level, and the restock multiplier rises by 0.1 a level, from 1.0 at level
		// 0 to 3.0 at level 20.
		for (int i = 0; i <= party.levelMaximum; i++)
		{
			party.enemyEXPLevelScaling.Add(1f);
			party.restockMultipliers.Add(1f + 0.1f * i);
		}
		party.patchSlotAmountMax = 2;
		// Two patch slots exist and one is open at the start. The gear menu builds one slot button
		// per patchSlotAmountMax.
		party.patchSlotAmount = 1;
		party.hypeSpiritScale = 0.1f;
		party.hypeActiveMultiplier = 1f;
		party.hypeEscapePercentDeduction = 0.25f;
		party.hypeEscapePercentRequirement = 0.5f;
		party.startingChar = CharNames[0];
		party.levelBaseStats = new List<StatsSerialized>();
		for (int i = 0; i <= party.levelMaximum; i++)
			party.levelBaseStats.Add(new StatsSerialized { toughness = 4 + i, resistance = 4 + i });
		party.classBonuses = new StringStatsDictionary();
		// Only Sampler has a class bonus entry, and it holds default stats.
		party.classBonuses["Sampler"] = new StatsSerialized();
		party.levelAbbreviationString = new LocalizedString((TableReference)"TitleStrings", (TableEntryReference)"LevelAbbreviation");
		party.barrysTeaPartyStockCostDivisor = 0.25f;
		party.barrysTeaPartyStockCostMin = 1;
		party.barrysTeaPartyStockCostMax = 4;
		party.beatCounterEffectItemName = "Beat Counter Effect";
		party.benchBonusPlayerItemName = "Bench Bonus Player";
		party.benchBonusEnemyItemName = "Bench Bonus Enemy";
		party.guardMultiplier = 1.5f;
		party.weakMultiplier = 0.5f;
		party.level = 1;
		// The party starts at level 1 with a full stock of 3.
		party.stockMaximum = 3;
		party.stock = 3;
		party.allChars = new List<PartyCharacter>();
		for (int i = 0; i < CharNames.Length; i++)
			party.allChars.Add(BuildCharacter(i, party.transform, party.levelMaximum));

		GameObject inventoryObject = global::Build.Object("Inventory", root.transform, typeof(Inventory), typeof(InventorySaver));
		global::Build.Set(inventoryObject.GetComponent<Inventory>(), "emptySlotItemName", "Empty Slot");
		core.party = party;
		core.inventory = inventoryObject.GetComponent<Inventory>();
		partyObject.SetActive(true);
		inventoryObject.SetActive(true);
		return core;
	}

	static PartyCharacter BuildCharacter(int index, Transform party, int levelMaximum)
	{
		// index picks both the name in CharNames and the class list in Classes, so the two arrays
		// need the same length.
		string name = CharNames[index];
		GameObject go = global::Build.Object(name, party, typeof(PartyCharacter), typeof(PartyCharacterSaver));
		PartyCharacter ch = go.GetComponent<PartyCharacter>();
		ch.articyCharName = "[Character] " + name;
		ch.characterIndex = index;
		ch.inherentBonusStats = new StatsSerialized();
		ch.inherentLevelGrowth = new StatsSerialized();
		StringCharGraphicsDictionary graphics = new StringCharGraphicsDictionary();
		ch.levelStats = new StringListStatsDictionary();
		foreach (string cls in Classes[index])
		{
			// Each graphic is an addressable key of the form name_class_kind, such as a character
			// name followed by _Tuner_Field.
			graphics[cls] = new PartyCharacter.Graphics
			{
				fieldAnimator = new AssetReference(name + "_" + cls + "_Field"),
				combatAnimator = new AssetReference(name + "_" + cls + "_Combat"),
				fullPortrait = new AssetReference(name + "_" + cls + "_Full")
			};
			List<StatsSerialized> levels = new List<StatsSerialized>();
			// Adds one stats entry per level from 0 to levelMaximum. At level 10, maxLife is 150
			// and maxHype is 40.
			for (int level = 0; level <= levelMaximum; level++)
				levels.Add(new StatsSerialized { maxLife = 50 + 10 * level, maxHype = 20 + 2 * level, noise = 10 + level, melody = 10 + level,
					toughness = 10 + level, resistance = 10 + level, speed = 10 + level, hypeRegen = 1 });
			ch.levelStats[cls] = levels;
		}
		global::Build.Set(ch, "characterGraphics", graphics);
		go.SetActive(true);
		return ch;
	}

	static StatDamageCalculator BuildDamageCalculator(Transform parent)
	{
		// The pairs below set ranges: damage from 1 to 9999, damage modifier from -100 to 100, and
		// glam from 0 to 100. Stats are capped at 999, except the player speed break cap of 1999.
		StatDamageCalculator calc = global::Build.Child<StatDamageCalculator>("StatDamageCalculator", parent);
		calc.speedActionBarScale = 1f;
		calc.speedConstantMultiplierX = 1f;
		calc.speedConstantMultiplierY = 1f;
		calc.actionTimeMaximum = 10f;
		calc.criticalHealthPercent = 0.25f;
		calc.lowHealthPercent = 0.5f;
		calc.moreGlamPercent = 0.5f;
		calc.damageModifierMin = -100;
		calc.damageModifierCap = 100;
		calc.damageMin = 1;
		calc.damageCap = 9999;
		calc.statMin = 1;
		calc.playerStatCap = 999;
		calc.enemyStatCap = 999;
		calc.playerSpeedBreakCap = 1999;
		calc.maxLifeCap = 9999;
		calc.maxHypeCap = 999;
		calc.glamMin = 0;
		calc.glamMax = 100;
		return calc;
	}

	// The FMOD event nicknames the jobs play (GUIDs.txt's names), as the nickname database asset holds them.
	static FMODNicknameDatabase SoundNicknames()
	{
		// Each nickname maps to event:/Category/nickname with any spaces kept, so Town Theme
		// becomes event:/Music/Town Theme.
		FMODNicknameDatabase db = ScriptableObject.CreateInstance<FMODNicknameDatabase>();
		db.soundEvents = new StringStringDictionary();
		foreach (string nick in new[] { "TapeUI", "BackButton", "Select", "Submit", "Menu", "Confirm", "Cancel", "Fail", "Equip", "Purchase", "BeatBoost", "MerchUse",
			"ConfirmUI", "ErrorUI" })
			db.soundEvents[nick] = "event:/UI/" + nick;
		foreach (string nick in new[] { "BlankTape", "TitleTheme", "Town Theme", "Beach Theme", "Battle", "Victory", "Power Ballad", "Drum Solo", "Riff Storm" })
			db.soundEvents[nick] = "event:/Music/" + nick;
		foreach (string nick in new[] { "MadDash", "Slink", "SlinkFail", "Aggro", "SnowRoll" })
			db.soundEvents[nick] = "event:/Field/" + nick;
		foreach (string nick in new[] { "Encounter", "PlayerTurn", "LevelUp", "Venom Tune" })
			db.soundEvents[nick] = "event:/Combat/" + nick;
		// The voices that the typewriter plays for an actor's FMODNickname.
		db.soundEvents["Sal"] = "event:/Voice/Sal";
		return db;
	}

	static GlobalUI BuildGlobalUI(Transform parent)
	{
		GlobalUI ui = global::Build.Child<GlobalUI>("GlobalUI", parent);
		// The keyboard and controller rebinding windows each hold the object that gets first
		// focus, and all of them stay inactive here.
		ui.keyboardWindow = global::Build.Object("KeyboardWindow", ui.transform);
		ui.keyboardFirstFocus = global::Build.Object("KeyboardFirstFocus", ui.keyboardWindow.transform);
		ui.controllerWindow = global::Build.Object("ControllerWindow", ui.transform);
		ui.controllerFirstFocus = global::Build.Object("ControllerFirstFocus", ui.controllerWindow.transform);
		// The effect colours are Lua variables named by polarity (data: database.combat.json).
		global::Build.Set(ui, "polarityColorVars", new EffectPolarityStringDictionary { { ArticyEnums.EffectPolarity.Positive, "Colors.Positive" },
			{ ArticyEnums.EffectPolarity.Negative, "Colors.Negative" }, { ArticyEnums.EffectPolarity.Neutral, "Colors.Neutral" } });
		ui.moneyDisplay = global::Build.Child<MoneyDisplayUI>("MoneyDisplay", ui.transform);
		// The money and stock texts are active children, set on MoneyDisplayUI by field name.
		foreach (string text in new[] { "moneyValue", "stockValue" })
		{
			TMPro.TextMeshProUGUI t = global::Build.Child<TMPro.TextMeshProUGUI>(text, ui.moneyDisplay.transform);
			t.gameObject.SetActive(true);
			global::Build.Set(ui.moneyDisplay, text, t);
		}
		return ui;
	}
}
