// The field's menus: each job from its entry (input, button, sequence, public call) to its result.
using System.Collections.Generic;
using System.IO;
using Core;
using Field;
using Field.UI;
using Global.UI;
using PixelCrushers.DialogueSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts a fresh game through the GameTest helpers and drives the menus with pressed
/// actions, button clicks or dialogue sequences, running frames between steps. It then checks the
/// menu's animator state, the texts of its private fields and the party data, and ends by requiring
/// that the engine logged no errors.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// These accessors look the objects up again on every use instead of keeping them, so each test
	/// reads the objects of its own game start.
	/// </summary>
	static FieldMain Main { get { return FieldScene.Main; } }
	static MainMenuUI Menu { get { return Main.mainMenuUI; } }
	static Party Party { get { return CommonObjects.GetParty(); } }
	static Inventory Inventory { get { return CommonObjects.GetInventory(); } }

	/// <summary>
	/// The press goes to player 0. Three frames run by default, so the menus see the input and
	/// finish reacting before the next assertion reads their state.
	/// </summary>
	static void Press(string action, int frames = 3)
	{
		ReInput.players.GetPlayer(0).Press(action);
		Engine.RunFrames(frames);
	}

	static void Click(GameObject go, int frames = 3)
	{
		go.GetComponent<Button>().onClick.Invoke();
		Engine.RunFrames(frames);
	}

	/// <summary>
	/// The name of the animator state the AnimatorStates component reports as current. The tests
	/// compare it with names such as "MainMenu", "GearMenu" or "Closed".
	/// </summary>
	static string State(Component ui)
	{
		return ui.GetComponent<AnimatorStates>().Current;
	}

	/// <summary>
	/// Reads a TextMeshProUGUI that Build.Get finds on the owner by field name, so private fields
	/// of the menus can be checked.
	/// </summary>
	static string Text(object owner, string field)
	{
		return Build.Get<TextMeshProUGUI>(owner, field).text;
	}

	static GameObject Selected { get { return UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject; } }

	// A UI move on the selected object (UIVertical -1 is down).
	static void Move(string axis, float sign, int times = 1)
	{
		for (int i = 0; i < times; i++)
			GameTest.Press(axis, sign, 3);
	}

	static GameObject Row(MenuList list, int i)
	{
		return list.GetMenuItem(i);
	}

	/// <summary>
	/// Waits at most 120 frames. A null sequencer counts as finished, so a sequence that does not
	/// start does not stall the wait.
	/// </summary>
	static void Sequence(string sequence)
	{
		Sequencer seq = DialogueManager.PlaySequence(sequence);
		Engine.RunUntil(() => seq == null || !seq.IsPlaying, 120);
	}

	// The field with the main menu open.
	void OpenMenu()
	{
		StartNewGameToField();
		Press("MainMenu");
		Assert.Equal("MainMenu", State(Menu));
	}

	[Fact]
	public void MainMenuOpensWithThePartyAndCloses()
	{
		StartNewGameToField();
		// Money is set before the menu opens, so the opening itself must write 321 into the money
		// text.
		Party.money = 321;
		Press("MainMenu");
		Assert.Equal("MainMenu", State(Menu));
		// While the menu is open, time is stopped and the player cannot move. Cancel must restore
		// both.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Main.player.Control.enabled);
		Assert.True(Build.Get<GameObject>(Menu, "mainMenu").activeSelf);
		Assert.Equal("321", Text(Menu, "currentBopsText"));
		Assert.Equal(Party.GetBandLevelString(), Text(Menu, "bandLevel"));
		Assert.Equal(Party.GetNextEXP(Party.experience).ToString(), Text(Menu, "expValue"));
		Assert.Equal(Party.GetStockText().ToString(), Text(Menu, "currentStockText"));
		Assert.Equal(Party.Chars[0].DisplayName, Build.Get<TextMeshProUGUI>(Build.Get<List<CharacterPanel>>(Menu, "mainMenuCharPanels")[0], "nameText").text);
		Press("Cancel");
		Assert.Equal("Closed", State(Menu));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Main.player.Control.enabled);
		Assert.False(Build.Get<GameObject>(Menu, "mainMenu").activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GearEquipsAPatchComparesStatsSwapsCharacterAndShowsDetails()
	{
		OpenMenu();
		Party.Join("Ian");
		Inventory.AddItem("[Patch] Sweatband");
		// The first item opens the gear screen. The focus then goes one row up, onto the first
		// patch slot.
		Click(Build.Get<GameObject>(Menu, "firstItem"));
		Assert.Equal("GearMenu", State(Menu));
		GearSlotButton slot = Build.Get<List<GearSlotButton>>(Menu.gear, "patchSlots")[0];
		Move("UIVertical", 1f);
		Assert.Same(slot.gameObject, Selected);
		Press("Submit");
		Assert.Equal("ChooseGear", State(Menu));
		Assert.Equal("Patches", Build.Get<TextMeshProUGUI>(Menu.gear, "equipmentListHeaderText").text);
		// The list opens on Faye's starting patch, under the Sweatband.
		Assert.Equal("Lucky Sock", Selected.GetComponentInChildren<TextMeshProUGUI>(true).text);
		// The new Sweatband is the first row, while the focus starts on the equipped Lucky Sock
		// below it. One move up puts the focus on the Sweatband and previews it, and the life stat
		// then shows its up arrow.
		GameObject row = Menu.gear.menuList.GetFirstMenuItem();
		Assert.Equal("Sweatband", row.GetComponentInChildren<TextMeshProUGUI>(true).text);
		Move("UIVertical", 1f);
		StatDisplay life = Menu.gear.statsWindow.GetComponent<StatDisplay>();
		Assert.True(Build.Get<GameObject>(life, "arrowUp").activeSelf);
		// Clicking the row equips the patch and returns to the slot view.
		Click(row);
		Assert.Equal("GearMenu", State(Menu));
		Assert.Equal("[Patch] Sweatband", Party.Chars[0].EquippedPatches[0].Name);
		// The mod is added after the menu is open. The mod slot sits one row below the patch slot.
		Inventory.AddItem("[Mod] Mic Drop");
		GearSlotButton modSlot = Build.Get<List<GearSlotButton>>(Menu.gear, "modSlots")[0];
		Move("UIVertical", -1f);
		Assert.Same(modSlot.gameObject, Selected);
		// Submit opens the item list for the focused slot. Then every row whose label matches the
		// name is clicked, and the loop stops at the first index with no row.
		void Pick(string name)
		{
			Press("Submit");
			for (int i = 0; Menu.gear.menuList.GetMenuItem(i) != null; i++)
				if (Menu.gear.menuList.GetMenuItem(i).GetComponentInChildren<TextMeshProUGUI>(true).text == name)
					Click(Menu.gear.menuList.GetMenuItem(i));
		}
		Pick("Mic Drop");
		Assert.Equal("[Mod] Mic Drop", Party.Chars[0].EquippedMods[0].Name);
		// The Sampler's class mod in the class slot turns the aux slots to beat slots, the unequipped beat in the first.
		Inventory.AddItem("[Mod] Sample Pack");
		Inventory.AddItem("[Beat] Clap Track");
		// One more move down reaches the class slot, the next slot below the first mod slot.
		Move("UIVertical", -1f);
		Pick("Sample Pack");
		Assert.Equal("[Beat] Clap Track", Party.Chars[0].EquippedMods[2].Name);
		// The new class brings its own graphics.
		Engine.RunFrames(2);
		Assert.Equal("Faye_Sampler_Field", Party.Chars[0].GetCurrentFieldAnim().name);
		Assert.Equal("Beat", Build.Get<List<TextMeshProUGUI>>(Menu.gear, "samplerSlotLabels")[0].text);
		// SwapRight moves the character selector to index 1.
		Press("SwapRight");
		Assert.Equal(1, Menu.gear.charSelector.CharIndex);
		// FieldAbility shows the performance window by clearing its "Hidden" flag.
		Press("FieldAbility");
		Assert.False(Build.Get<Animator>(Menu.gear.perfWindow, "mainAnimator").GetBool("Hidden"));
		// While the help window is open, the menu's UI state machine is disabled, so menu input
		// does not act on the screen behind it. Cancel closes the window, turns the state machine
		// back on and leaves the gear screen in place.
		Press("Help");
		Animator info = Build.Get<Animator>(Menu.GetComponentInChildren<GearCallForHelp>(true), "infoWindow");
		Assert.True(info.GetBool("Active"));
		Assert.False(Menu.UIStateMachine.enabled);
		Press("Cancel");
		Assert.False(info.GetBool("Active"));
		Assert.True(Menu.UIStateMachine.enabled);
		Assert.Equal("GearMenu", State(Menu));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MerchHealsACharacterAndTheTeaPartyRestores()
	{
		OpenMenu();
		Inventory.AddItem("[Merch] Hot Cocoa");
		Combatant faye = Party.Chars[0].CombatantRef;
		// Life is set to 1 and the stock is recorded, so both the heal and its cost can be
		// measured.
		faye.CurrentLife = 1;
		int stock = Party.stock;
		Click(Menu.transform.Find("MainMenu/MerchButton").gameObject);
		Assert.Equal("ChooseMerch", State(Menu));
		MenuList list = Build.Get<MenuList>(Menu.merch, "merchList");
		Click(list.GetFirstMenuItem());
		Assert.Equal("ChooseCharacter", State(Menu));
		Click(Build.Get<List<CharacterPanel>>(Menu.merch, "chooseCharPanels")[0].gameObject);
		Assert.True(faye.CurrentLife > 1);
		// Using the merch costs one stock, and the menu goes back to the merch list.
		Assert.Equal(stock - 1, Party.stock);
		Assert.Equal("ChooseMerch", State(Menu));

		// The key merch is checked from full stock. Its cost comes from
		// Party.BarrysTeaPartyStockCost, and confirming it restores life to MaxLife.
		Inventory.AddItem("[Key Merch] Barry's Tea Party");
		faye.CurrentLife = 1;
		stock = Party.stock = Party.stockMaximum;
		int cost = Party.BarrysTeaPartyStockCost();
		// FieldAbility opens the tea party's confirmation instead of using the selected row.
		Press("FieldAbility");
		Assert.Equal("BarrysTeaParty", State(Menu));
		Click(Build.Get<GameObject>(Menu.merch, "barryConfirmButton"));
		Assert.Equal((float)faye.Current.MaxLife, faye.CurrentLife);
		Assert.Equal(stock - cost, Party.stock);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GigsListTheShownSideGigsWithTheirState()
	{
		OpenMenu();
		Click(Menu.transform.Find("MainMenu/GigsButton").gameObject);
		Assert.Equal("Gigs", State(Menu));
		Assert.Equal("Play the Big Show", Text(Menu.gigs, "mainGigName"));
		MenuList list = Build.Get<MenuList>(Menu.gigs, "sideGigs");
		// Two side gigs are shown. The first is discovered and named, the second is still hidden
		// as "???".
		Assert.Equal(2, list.transform.childCount);
		Assert.True(Row(list, 0).transform.Find("Discovered").gameObject.activeSelf);
		Assert.Equal("Lost Cat", Row(list, 0).GetComponentInChildren<TextMeshProUGUI>(true).text);
		Assert.Equal("???", Row(list, 1).GetComponentInChildren<TextMeshProUGUI>(true).text);
		// The first row has the focus when the screen opens, and the description follows it. After
		// one move down, the text belongs to the second gig.
		Assert.Same(Row(list, 0), Selected);
		Assert.Equal("Bring the cat home.", Text(Menu.gigs, "gigDescription"));
		// The first gig has two rewards, and its locked icon is shown.
		Assert.Equal(2, Build.Get<Transform>(Menu.gigs, "rewardsParentBG").childCount);
		Assert.True(Build.Get<GameObject>(Menu.gigs, "rewardsLockedIcon").activeSelf);
		Move("UIVertical", -1f);
		Assert.Equal("Someone is playing for tips downtown.", Text(Menu.gigs, "gigDescription"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HotTipPopupSetsItsVariableAndTheMenuListsIt()
	{
		StartNewGameToField();
		// The sequence command shows the popup for the named tip. Two more frames let it open.
		Sequence("ShowHotTips([HotTip] Dashing)");
		Engine.RunFrames(2);
		Assert.True(Main.hotTipsUI.gameObject.activeSelf);
		Assert.Equal("Hold to dash.", Text(Main.hotTipsUI, "description"));
		// Showing the popup also sets the tip's Lua variable, and the menu's tip list is built
		// from these variables.
		Assert.True(DialogueLua.GetVariable("HotTips.Dashing").AsBool);
		Assert.Equal("HotTipDashing", Build.Get<UnityEngine.Video.VideoPlayer>(Main.hotTipsUI, "videoPlayer").clip.name);
		// The continue button gets the focus only after the popup has been up for a while, so 60
		// frames run before Submit.
		Engine.RunFrames(60);
		Assert.Same(Build.Get<StealFocus>(Main.hotTipsUI, "continueButton").gameObject, Selected);
		Press("Submit");
		Assert.False(Main.hotTipsUI.gameObject.activeSelf);
		Press("MainMenu");
		Click(Menu.transform.Find("MainMenu/HotTipsButton").gameObject);
		Assert.Equal("HotTips", State(Menu));
		MenuList list = Build.Get<MenuList>(Menu.hotTips, "tipsList");
		// One tip has been seen, so the list holds one row. The menu's description differs from
		// the popup's, so the two screens read separate texts.
		Assert.Equal(1, list.transform.childCount);
		Assert.Equal("Dash past trouble.", Text(Menu.hotTips, "description"));
		Assert.Equal("HotTipDashing", Build.Get<UnityEngine.Video.VideoPlayer>(Menu.hotTips, "videoPlayer").clip.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ConfigMenuAppliesAndSavesASetting()
	{
		OpenMenu();
		Click(Menu.transform.Find("MainMenu/ConfigButton").gameObject);
		Assert.Equal("Config", State(Menu));
		// Setting the slider's value alone applies the volume to the global config. It also writes
		// the volume to config.ini under the persistent data path.
		Build.Get<Slider>(Menu.configMenu, "musicVolume").value = 30;
		Assert.Equal(30, CommonObjects.GetGlobal().config.musicVolume);
		Assert.Contains("MusicVolume=30", File.ReadAllText(Path.Combine(Application.persistentDataPath, "config.ini")));
		// The keyboard rebinding window, last but one option, takes the focus; Cancel closes it back to the options.
		Move("UIVertical", -1f, 7);
		Press("Submit");
		GlobalUI global = CommonObjects.GetGlobalUI();
		Assert.Same(global.keyboardFirstFocus, Selected);
		Press("Cancel");
		Assert.False(global.keyboardWindow.activeSelf);
		Assert.Equal("Config", State(Menu));
		// Closing the keyboard window gives the focus back to the button that opened it.
		Assert.Same(Build.Get<GameObject>(Menu.configMenu, "keyboardButton"), Selected);
		Press("Cancel");
		Assert.Equal("MainMenu", State(Menu));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMainMenusQuitConfirmsThenQuitsToTitle()
	{
		OpenMenu();
		// Five steps down from the first button reach the quit option.
		Move("UIVertical", -1f, 5);
		Press("Submit");
		Assert.Equal("QuitMenu", State(Menu));
		// The quit confirmation opens with the focus on its quit button.
		Assert.Same(Build.Get<GameObject>(Menu, "quitButton"), Selected);
		Press("Cancel");
		Assert.Equal("MainMenu", State(Menu));
		// After Cancel the focus is back on the quit option. The first Submit below reopens the
		// confirmation and the second confirms it.
		Assert.False(Build.Get<GameObject>(Menu, "quitConfirmContainer").activeSelf);
		Press("Submit");
		Press("Submit");
		// Loading the title can take many frames, so up to 600 are allowed.
		Assert.True(Engine.RunUntil(TitleScene.Shown, 600), "no title");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShopSellsRefusesAndSendsExitShop()
	{
		StartNewGameToField();
		// With 200 money, row 2 costs too much, and clicking it only changes the owner's line.
		Party.money = 200;
		Use("Sal");
		ShopsMenuUI shop = Main.shopUI;
		Assert.Equal("ShopRoot", State(shop));
		Assert.Equal(7, shop.shopMenuList.transform.childCount);
		Assert.Equal("Welcome in!", shop.ownerQuote.GetComponent<TextMeshProUGUI>().text);
		Click(Row(shop.shopMenuList, 2));
		Assert.Equal("You're a little short.", shop.ownerQuote.GetComponent<TextMeshProUGUI>().text);
		// Three rows down is the Mic Drop mod. Its item window shows the icon, the effect bar and
		// the characters who can use it. Back up on the Sweatband patch, the bar window is hidden.
		Move("UIVertical", -1f, 3);
		Assert.Equal("Mic Drop", shop.itemWindow.gearName.text);
		Assert.Equal("Icon Mic Drop", shop.itemWindow.gearIcon.sprite.name);
		Assert.Equal("Feedback", Text(shop.itemWindow.barWindow, "effectName"));
		Assert.True(Build.Get<GameObject>(shop.itemWindow, "eligibleCharContainer").activeSelf);
		Move("UIVertical", 1f, 3);
		Assert.Equal("Sweatband", shop.itemWindow.gearName.text);
		Assert.False(shop.itemWindow.barWindow.gameObject.activeSelf);
		Click(Row(shop.shopMenuList, 0));
		Assert.Equal("Confirm", State(shop));
		// The purchase takes 120 of the 200 money, leaving 80, and plays the purchase sound as a
		// one-shot.
		Click(shop.purchaseButton);
		Assert.True(Inventory.HasItem("[Patch] Sweatband"));
		Assert.Equal(80, Party.money);
		Assert.Contains(FMODUnity.RuntimeManager.OneShots, shot => shot.Path == "event:/UI/Purchase");
		Assert.Equal("ShopRoot", State(shop));
		// A bought row stays in the list but is sold out.
		Click(Row(shop.shopMenuList, 0));
		Assert.Equal("Sold out, sorry.", shop.ownerQuote.GetComponent<TextMeshProUGUI>().text);
		Press("Cancel");
		Assert.Equal("Closed", State(shop));
		Assert.False(shop.shopWindow.gameObject.activeSelf);
		// Closing the shop must also let the shopkeeper's conversation end.
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 60), "Sal's line did not end on ExitShop");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoosterUpgradesABeatForItsPrice()
	{
		StartNewGameToField();
		// The chest's Clap Track is the beat to upgrade. Submit closes the treasure window and
		// lets the chest's conversation end before the upgrade machine is used.
		Use("Chest");
		Engine.RunFrames(60);
		Press("Submit");
		Engine.RunUntil(() => !DialogueManager.isConversationActive, 60);
		Party.money = 200;
		Use("MODPOD666-X");
		Assert.Equal("BoosterRoot", State(Main.boosterUI));
		MenuList list = Build.Get<MenuList>(Main.boosterUI, "shopMenuList");
		// The first row is the Clap Track. Its upgraded version and signature text are shown
		// before the player confirms.
		Click(list.GetFirstMenuItem());
		Assert.Equal("Confirm", State(Main.boosterUI));
		BeatWindow upgraded = Build.Get<BeatWindow>(Build.Get<ItemWindow>(Main.boosterUI, "itemWindowUpgraded"), "beatWindow");
		Assert.Equal("Thunderous.", Text(upgraded, "signatureText"));
		Click(Build.Get<GameObject>(Main.boosterUI, "confirmButton"));
		// Confirming replaces the beat with its "+" version and takes 150 of the 200 money,
		// leaving 50.
		Assert.True(Inventory.HasItem("[Beat] Clap Track+"));
		Assert.False(Inventory.HasItem("[Beat] Clap Track"));
		Assert.Equal(50, Party.money);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TreasureGivesItsItemOrMoneyAndSendsExitTreasure()
	{
		StartNewGameToField();
		int money = Party.money;
		// The continue button is looked up before the chest is opened.
		GameObject continueButton = Build.Get<StealFocus>(Main.treasureUI, "continueButton").gameObject;
		Use("Chest");
		Assert.True(Main.treasureUI.window.activeSelf);
		Assert.Equal("Clap Track", Main.treasureUI.itemWindow.gearName.text);
		// The item is already in the inventory while the window is still showing it.
		Assert.True(Inventory.HasItem("[Beat] Clap Track"));
		Engine.RunFrames(60);
		Assert.Same(continueButton, Selected);
		Press("Submit");
		Assert.False(Main.treasureUI.window.activeSelf);
		Assert.True(Engine.RunUntil(() => !DialogueManager.isConversationActive, 60), "the chest's line did not end on ExitTreasure");
		Use("Tip Jar");
		// The tip jar gives money instead of an item, 600 here.
		Assert.Equal(money + 600, Party.money);
		Engine.RunFrames(60);
		Press("Submit");
		Engine.RunUntil(() => !DialogueManager.isConversationActive, 60);
		// An opened chest stays empty.
		Use("Chest");
		Assert.False(Main.treasureUI.window.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldingSkipFastForwardsTheCutscene()
	{
		StartNewGameToField();
		FieldPlayer player = CommonObjects.GetFieldPlayer();
		// Firing the warp trigger loads the beach. The wait ends when the Stage object exists and
		// no conversation is running, within 1200 frames.
		GameObject.Find("ToBeach").GetComponent<DialogueSystemTrigger>().Fire(player.transform);
		Assert.True(Engine.RunUntil(() => GameObject.Find("Stage") != null && !DialogueManager.isConversationActive, 1200));
		GameObject.Find("Stage").GetComponent<DialogueSystemTrigger>().OnUse(player.transform);
		// 90 frames let the cutscene's first line appear. Submit then moves on to the line checked
		// below.
		Engine.RunFrames(90);
		Press("Submit");
		Assert.Equal("I can't go on!", DialogueManager.CurrentConversationState.subtitle.formattedText.text);
		Assert.Equal("Cutscenes/Stage Fright", DialogueManager.LastConversationStarted);
		// Skip is held until the conversation ends, within 120 frames, and then released.
		ReInput.players.GetPlayer(0).SetButton("Skip", true);
		Engine.RunUntil(() => !DialogueManager.isConversationActive, 120);
		ReInput.players.GetPlayer(0).SetButton("Skip", false);
		Engine.RunFrames(3);
		Assert.False(DialogueManager.isConversationActive);
		Assert.Equal(4, DialogueLua.GetVariable("StageFright.Line").AsInt);
		Assert.Contains("ACH_ENCORE", Galaxy.Api.GalaxyInstance.Achievements);
		Assert.Equal(1f, GameObject.Find("FieldUI").GetComponent<CanvasGroup>().alpha);
		Assert.True(player.Control.enabled);
		Assert.False(DialogueLua.GetVariable("Common.SkippingCutscene").AsBool);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HudShowsVitalsCooldownPlayTimeMoneyAndSaveNotices()
	{
		StartNewGameToField();
		Engine.RunFrames(5);
		FieldVitalsUI vitals = Object.FindObjectOfType<FieldVitalsUI>();
		CharacterPanel panel = Build.Get<List<CharacterPanel>>(vitals, "charPanels")[0];
		Combatant faye = Party.Chars[0].CombatantRef;
		// The life text shows current and maximum life as whole numbers, in the form "current /
		// max".
		Assert.Equal((int)faye.CurrentLife + " / " + (int)faye.Current.MaxLife, Text(Build.Get<LiveNumberBar>(panel, "lifeBar"), "numText"));
		Assert.Equal(Party.GetStockText().ToString(), Text(vitals, "stockText"));
		Assert.Equal(CommonObjects.GetGlobal().playTimer.GetPlaytimeString(true).ToString(), Text(vitals.GetComponent<PlaytimeDisplay>(), "timeValue"));
		// The press is held for 40 frames, so the field ability panel has time to show.
		Press("FieldAbility", 40);
		Assert.True(Build.Get<GameObject>(Main.fieldAbilitiesUI, "parentObject").activeSelf);
		Assert.Equal("Mad Dash", Main.fieldAbilitiesUI.nameText.text);
		Party.money = 640;
		// The sequence command turns the global money display on or off, and it shows the party's
		// money text.
		Sequence("ShowMeTheMoney(true)");
		Engine.RunFrames(2);
		Global.UI.MoneyDisplayUI money = CommonObjects.GetGlobalUI().moneyDisplay;
		Assert.True(money.gameObject.activeInHierarchy);
		Assert.Equal(Party.GetMoneyText().ToString(), Text(money, "moneyValue"));
		Sequence("ShowMeTheMoney(false)");
		Assert.False(money.gameObject.activeSelf);
		CommonObjects.GetGlobal().saveMessage.ShowSaveMessage();
		GameObject notice = Build.Get<GameObject>(CommonObjects.GetGlobal().saveMessage, "autosaveMessageObject");
		Assert.True(notice.activeSelf);
		// The autosave notice hides itself within 150 frames.
		Engine.RunFrames(150);
		Assert.False(notice.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SubtitlePanelTakesTheSpeakersStylingAndVoice()
	{
		StartNewGameToField();
		// The conversation's first line comes from Sal. After five frames the subtitle panel shows
		// the line with Sal's panel colour, typing speed, FMOD nickname and voice pitch.
		DialogueManager.StartConversation("Menus/Sal Says Hi");
		Engine.RunFrames(5);
		VoiceTexturePanel panel = Object.FindObjectOfType<VoiceTexturePanel>(true);
		VoiceTexturePanelRefs refs = panel.GetComponent<VoiceTexturePanelRefs>();
		Assert.Equal("Hi there.", panel.subtitleText.text);
		Assert.Equal(new Color(0x20 / 255f, 0x30 / 255f, 0x40 / 255f), refs.panelFill.color);
		Assert.Equal(30f, refs.typewriterEffect.charactersPerSecond);
		Assert.Equal("Sal", refs.typewriterEffect.FMODNickname);
		Assert.Equal(1.5f, FMODUnity.RuntimeManager.GlobalParameters["VoicePitch"]);
		Assert.Empty(Engine.Errors);
	}
}
