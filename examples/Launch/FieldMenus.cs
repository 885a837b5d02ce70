// The start: the Field scene's menus (pause menu with gear, merch, gigs, hot tips and config; shop, booster, treasure,
// hot tip popup) and the field HUD, as the scene file holds them, with the menus' Animator controllers played by AnimatorStates.
using System;
using System.Collections.Generic;
using System.Reflection;
using ArticyEnums;
using Field;
using Field.UI;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Rebuilds the Field scene's menus and HUD in code and hands the finished components to FieldMain.
/// Each builder makes objects with Node (active) or Object (inactive) and sets the references a
/// component needs by name with B.Set. It then calls Fill, which gives every still-empty serialized
/// field a child object. For that reason explicit settings always come before Fill, while B.Get
/// lookups and reparenting of Fill-made parts come after it. Windows are hidden with Hide, and each
/// menu's Animator gets its states and transitions from an AnimatorStates chain on the same object,
/// with Build activating the menus last.
/// </summary>
public static class FieldMenus
{
	// Builds the menus under ui and hands them to main (whose object must be active and tagged "FieldMain" when they wake).
	public static void Build(FieldMain main, Transform ui)
	{
		// One MenuAudio is shared by the main menu, shop and booster. Each value is a sound
		// nickname, and every one of them appears under event:/UI/ in the nickname database that
		// GlobalScene builds.
		MenuAudio audio = Node("MenuAudio", ui).AddComponent<MenuAudio>();
		audio.confirmSound = "Confirm"; audio.cancelSound = "Cancel"; audio.menuSound = "Menu"; audio.merchUseSound = "MerchUse";
		audio.beatBoostSound = "BeatBoost"; audio.purchaseSound = "Purchase"; audio.failSound = "Fail"; audio.equipSound = "Equip";

		main.mainMenuUI = MainMenu(ui, audio);
		// Fill makes the popup's empty fields, including the continueButton that Continue then
		// wires to Hide.
		main.hotTipsUI = Fill(Object<HotTipsUI>("HotTipsPopup", ui));
		Continue(B.Get<StealFocus>(main.hotTipsUI, "continueButton"), main.hotTipsUI.Hide);
		main.shopUI = Shop(ui, audio);
		main.boosterUI = Booster(ui, audio);
		main.treasureUI = Fill(Object<TreasureUI>("TreasureUI", ui));
		// The treasure continue button moves into the window and keeps its local layout, so hiding
		// the window also hides the button.
		StealFocus treasureContinue = B.Get<StealFocus>(main.treasureUI, "continueButton");
		treasureContinue.transform.SetParent(main.treasureUI.window.transform, false);
		Continue(treasureContinue, main.treasureUI.Hide);
		Hide(main.treasureUI.window);
		Hud(main, ui);
		// The four menus are switched on only after all wiring is done. The hot tips popup stays
		// inactive, and the HUD switches itself on.
		foreach (Component c in new Component[] { main.mainMenuUI, main.shopUI, main.boosterUI, main.treasureUI })
			c.gameObject.SetActive(true);
	}

	static MainMenuUI MainMenu(Transform ui, MenuAudio audio)
	{
		// One inactive object carries the main menu, its gear, merch, gigs and hot tips sub-menus,
		// and the Animator that AnimatorStates drives.
		GameObject go = B.Object("MainMenuUI", ui, typeof(RectTransform), typeof(Animator), typeof(MainMenuUI), typeof(GearUI), typeof(MerchUI), typeof(GigsUI), typeof(HotTipsUI));
		MainMenuUI menu = go.GetComponent<MainMenuUI>();
		Animator anim = go.GetComponent<Animator>();
		menu.menuAudio = audio;
		GameObject root = Node("MainMenu", go.transform);
		B.Set(menu, "mainMenu", root);
		B.Set(menu, "mainMenuCharPanels", Panels(root.transform, "CharPanel", 3));
		B.Set(menu, "directSwapUI", FieldScene.DirectSwap);
		B.Set(menu, "firstItem", Button(Node("GearButton", root.transform), go.GetComponent<GearUI>().ShowGear));
		Button(Node("MerchButton", root.transform), go.GetComponent<MerchUI>().PopUp);
		// These calls play Animator states by name. No Move in the chain below leads from MainMenu
		// into Gigs, HotTips, Config or QuitMenu, so these Play calls are the way in.
		Button(Node("GigsButton", root.transform), () => anim.Play("Gigs"));
		Button(Node("HotTipsButton", root.transform), () => anim.Play("HotTips"));
		Button(Node("ConfigButton", root.transform), () => anim.Play("Config"));
		Button(Node("QuitButton", root.transform), () => { anim.Play("QuitMenu"); menu.ShowQuitMenu(); });
		// The buttons top to bottom; each remembers itself as the cursor to come back to while the menu is open.
		foreach (Button b in root.GetComponentsInChildren<Button>(true))
		{
			GameObject button = b.gameObject;
			b.onClick.AddListener(() => menu.CursorMemory = button);
		}
		// The chain is built before QuitConfirm exists, so the quit-to-title button is outside
		// both this chain and the cursor memory.
		B.Chain(false, root.GetComponentsInChildren<Button>(true));
		// The quit confirm over the menu: its button quits to the title (Cancel goes back).
		GameObject quit = Node("QuitConfirm", root.transform);
		B.Set(menu, "quitConfirmContainer", quit);
		// The global game saver is looked up when the button is clicked, not when the menu is
		// built.
		B.Set(menu, "quitButton", Button(Node("QuitToTitle", quit.transform), () => CommonObjects.GetGlobal().gameSaver.QuitToTitle()));
		Hide(quit);
		menu.configMenu = Config(go.transform, anim);
		// Fill runs after the B.Set calls above, so the fields they set are non-null and kept as
		// they are.
		Fill(menu);
		Gear(go.GetComponent<GearUI>());
		Merch(go.GetComponent<MerchUI>());
		Gigs(go.GetComponent<GigsUI>());
		HotTipsUI tips = Fill(go.GetComponent<HotTipsUI>());
		// The hot tips row template names no click method, so its Button gets no listener.
		B.Set(B.Get<MenuList>(tips, "tipsList"), "templateItem", Template<TipMenuItem>(go.transform, null));
		Hide(B.Get<GameObject>(tips, "window"));
		Hide(root);

		// back is a factory, so each state below gets its own Back behaviour.
		Func<StateMachineBehaviour> back = () => B.Back();
		// Each State adds a named state with the behaviours its factories make, and Move(from,
		// parameter, to) adds a transition. From MainMenu only CloseMainMenu and ChooseMerch are
		// entered by a Move. GearMenu is entered only from ChooseGear and Config only from
		// Rebinding, and Gigs, HotTips and QuitMenu have moves out but none in. The Back behaviour
		// of Rebinding also closes the global binding window.
		go.AddComponent<AnimatorStates>()
			.State("Closed")
			.State("MainMenu", B.Behaviour<MainMenuRoot>, back).Move("Closed", "MainMenuButton", "MainMenu")
			.State("CloseMainMenu", B.Behaviour<CloseMainMenu>).Move("MainMenu", "BackButton", "CloseMainMenu").Move("CloseMainMenu", null, "Closed")
			.State("GearMenu", B.Behaviour<ChooseGearSlot>, B.Behaviour<CharacterSwap>, B.Behaviour<PerformanceDetails>, back).Move("GearMenu", "BackButton", "MainMenu")
			.State("ChooseGear", B.Behaviour<ChooseGear>, back).Move("GearMenu", "ChooseGear", "ChooseGear")
			.Move("ChooseGear", "Equip", "GearMenu").Move("ChooseGear", "BackButton", "GearMenu")
			.State("ChooseMerch", B.Behaviour<ChooseMerch>, back).Move("MainMenu", "MerchButton", "ChooseMerch").Move("ChooseMerch", "BackButton", "MainMenu")
			.State("ChooseCharacter", B.Behaviour<ChooseCharacter>, back).Move("ChooseMerch", "ChooseCharacter", "ChooseCharacter")
			.Move("ChooseCharacter", "MerchRoot", "ChooseMerch").Move("ChooseCharacter", "BackButton", "ChooseMerch")
			.State("BarrysTeaParty", back).Move("ChooseMerch", "BarrysTeaParty", "BarrysTeaParty")
			.Move("BarrysTeaParty", "MerchRoot", "ChooseMerch").Move("BarrysTeaParty", "BackButton", "ChooseMerch")
			.State("Gigs", B.Behaviour<GigsMenu>, back).Move("Gigs", "BackButton", "MainMenu")
			.State("HotTips", B.Behaviour<HotTipsMenu>, back).Move("HotTips", "BackButton", "MainMenu")
			.State("Config", B.Behaviour<ConfigMenu>, back).Move("Config", "BackButton", "MainMenu")
			.State("Rebinding", () => B.Back(() => CommonObjects.GetGlobalUI().CloseBindingWindow())).Move("Config", "Rebinding", "Rebinding").Move("Rebinding", "BackButton", "Config")
			.State("QuitMenu", back).Move("QuitMenu", "BackButton", "MainMenu");
		return menu;
	}

	static ConfigUI Config(Transform parent, Animator anim)
	{
		ConfigUI config = Node("ConfigUI", parent).AddComponent<ConfigUI>();
		// The config menu drives the main menu's Animator, not one of its own.
		B.Set(config, "stateMachine", anim);
		// Fill makes the checkboxes, dropdowns, sliders and rebind buttons, and the B.Get calls
		// below find them only after this.
		Fill(config);
		B.Get<Toggle>(config, "fullscreenCheckbox").onValueChanged.AddListener(config.EnableFullscreen);
		B.Get<Toggle>(config, "vSyncCheckbox").onValueChanged.AddListener(config.EnableVSync);
		B.Get<TMP_Dropdown>(config, "resolutionDropdown").onValueChanged.AddListener(config.ApplyResolution);
		B.Get<TMP_Dropdown>(config, "qualityDropdown").onValueChanged.AddListener(config.ApplyQuality);
		// The three volume sliders run from the Slider default minimum of 0 up to 100.
		foreach (string volume in new[] { "musicVolume", "sfxVolume", "voiceVolume" })
			B.Get<Slider>(config, volume).maxValue = 100;
		B.Get<Slider>(config, "musicVolume").onValueChanged.AddListener(config.SetMusicVolume);
		B.Get<Slider>(config, "sfxVolume").onValueChanged.AddListener(config.SetSFXVolume);
		B.Get<Slider>(config, "voiceVolume").onValueChanged.AddListener(config.SetVoiceVolume);
		Button(B.Get<GameObject>(config, "keyboardButton"), config.ClickKeyboardRebind);
		Button(B.Get<GameObject>(config, "controllerButton"), config.ClickControllerRebind);
		// The options top to bottom, in their fields' order.
		B.Chain(false, config.GetComponentsInChildren<Selectable>(true));
		Hide(config.gameObject);
		return config;
	}

	static void Gear(GearUI gear)
	{
		CanvasGroup window = Node("GearWindow", gear.transform).AddComponent<CanvasGroup>();
		B.Set(gear, "gearWindow", window);
		var mods = new List<GearSlotButton>();
		var patches = new List<GearSlotButton>();
		for (int i = 0; i < 4; i++)
			mods.Add(Slot(window.transform, "ModSlot" + i, i, i == 1 ? "Class" : "Mod", i < 2 ? "ModListHeader" : "AuxListHeader"));
		// Slot 1 is the class slot, with frame Class, and slots 0, 2 and 3 are mod slots with
		// excludeClassSlot set. Slots 0 and 1 use ModListHeader, while 2 and 3 use AuxListHeader.
		mods[0].excludeClassSlot = mods[2].excludeClassSlot = mods[3].excludeClassSlot = true;
		// The patch slot count comes from the live party's patchSlotAmountMax, so CoreObjects must
		// exist before the gear menu is built. With GlobalScene's value of 2, this makes
		// PatchSlot0 and PatchSlot1.
		for (int i = 0; i < CommonObjects.GetParty().patchSlotAmountMax; i++)
		{
			GearSlotButton p = Slot(window.transform, "PatchSlot" + i, i, "Patch", "PatchListHeader");
			p.inventoryType = EquippableInventoryType.Patches;
			patches.Add(p);
		}
		// The slots top to bottom, the patches over the mods; GearUI links the open patches as it shows.
		List<GearSlotButton> column = new List<GearSlotButton>(patches);
		column.AddRange(mods);
		B.Chain(false, column.ConvertAll(s => s.GetComponent<Button>()).ToArray());
		// This overrides the chain so that down from the first patch goes straight to mods[0]. It
		// needs at least one patch slot, since patches[0] throws on an empty list.
		Navigation down = patches[0].GetComponent<Button>().navigation;
		down.selectOnDown = mods[0].GetComponent<Button>();
		patches[0].GetComponent<Button>().navigation = down;
		B.Set(gear, "modSlots", mods);
		B.Set(gear, "patchSlots", patches);
		B.Set(gear, "samplerSlotLabels", new List<TextMeshProUGUI> { Node("AuxLabelA", window.transform).AddComponent<TextMeshProUGUI>(), Node("AuxLabelB", window.transform).AddComponent<TextMeshProUGUI>() });
		CharacterSelector selector = Node("CharacterSelector", window.transform).AddComponent<CharacterSelector>();
		var panels = new List<CharacterSelectorPanel>();
		for (int i = 0; i < 3; i++)
		{
			// Panels 0 to 2 each take one party slot, with Active as their bool parameter name.
			CharacterSelectorPanel p = Node("SelectorPanel" + i, selector.transform).AddComponent<CharacterSelectorPanel>();
			B.Set(p, "charSlot", i);
			B.Set(p, "activeBoolParam", "Active");
			panels.Add(Fill(p));
		}
		B.Set(selector, "panels", panels);
		gear.charSelector = selector;
		gear.statsWindow = Stats(window.transform, "StatsWindow");
		gear.charWindow = Fill(Node("CharacterWindow", window.transform).AddComponent<CharacterWindow>());
		gear.perfWindow = Fill(Node("PerformanceWindow", window.transform).AddComponent<PerformanceWindow>());
		CanvasGroup list = Node("EquipmentList", window.transform).AddComponent<CanvasGroup>();
		B.Set(gear, "equipmentListContainer", list);
		gear.menuList = Node("Items", list.transform).AddComponent<MenuList>();
		// The equipment row binds its Button to GearMenuItem.EquipClick by name. GearEquipMenuItem
		// is added after that, and Frames adds the frame icon children.
		GameObject row = Template<GearMenuItem>(list.transform, "EquipClick");
		row.AddComponent<GearEquipMenuItem>();
		Frames(row.GetComponent<GearMenuItem>());
		B.Set(gear.menuList, "templateItem", row);
		// Fill(gear) comes after all explicit sets, so it fills only what is left.
		Fill(gear);
		GearCallForHelp help = Fill(Node("Help", window.transform).AddComponent<GearCallForHelp>());
		// The help's info window gets a two-state machine, Inactive and Active, moved by the
		// Active parameter.
		B.Get<Animator>(help, "infoWindow").gameObject.AddComponent<AnimatorStates>()
			.State("Inactive").State("Active").Move("Inactive", "?Active", "Active").Move("Active", "!Active", "Inactive");
		Hide(list.gameObject);
		Hide(window.gameObject);
	}

	static GearSlotButton Slot(Transform parent, string name, int slot, string frame, string header)
	{
		// The Animator is added first, so Selectable reuses it instead of adding a second one.
		GameObject go = Node(name, parent);
		go.AddComponent<Animator>();
		Frames(go.AddComponent<GearMenuItem>());
		GearSlotButton s = go.AddComponent<GearSlotButton>();
		s.slot = slot;
		s.frameIconChildName = frame;
		s.equipmentListHeaderGameStringField = header;
		Selectable(go);
		Button(go, s.SlotClick);
		return Fill(s);
	}

	// The frame icons that a gear row shows, one child per slot kind.
	static void Frames(GearMenuItem item)
	{
		Fill(item);
		// Fill makes frameIconParent, and these children go under it. Their names match the
		// frameIconChildName values that Slot passes.
		foreach (string n in new[] { "Mod", "Class", "Patch" })
			Node(n, B.Get<Transform>(item, "frameIconParent"));
	}

	static StatsWindow Stats(Transform parent, string name)
	{
		GameObject go = Node(name, parent);
		// Eight StatDisplay components share one object and are told apart by statName. Each gets
		// five parts named stat.field, such as Strength.valueSlider.
		foreach (string stat in new[] { "MaxLife", "MaxHype", "Strength", "Toughness", "Focus", "Spirit", "Speed", "Resistance" })
		{
			StatDisplay d = go.AddComponent<StatDisplay>();
			B.Set(d, "statName", stat);
			foreach (string f in new[] { "valueText", "valueSlider", "comparisonSlider", "arrowUp", "arrowDown" })
			{
				GameObject part = Node(stat + "." + f, go.transform);
				// The field's declared type decides the part: a GameObject field takes the node
				// itself, and any other type gets a component of that type added to the node. The
				// field must be a non-public instance field of StatDisplay.
				Type ft = typeof(StatDisplay).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).FieldType;
				B.Set(d, f, ft == typeof(GameObject) ? (object)part : part.AddComponent(ft));
			}
		}
		// StatsWindow is added after the eight displays on the same object.
		return go.AddComponent<StatsWindow>();
	}

	static void Merch(MerchUI merch)
	{
		GameObject window = Node("MerchWindow", merch.transform);
		B.Set(merch, "merchWindow", window);
		var panels = Panels(window.transform, "MerchCharPanel", 3);
		foreach (CharacterPanel p in panels)
			Button(p.gameObject, p.MerchClickChar);
		Button[] row = panels.ConvertAll(p => p.GetComponent<Button>()).ToArray();
		// The three merch panels are chained both ways, as a row and as a column.
		B.Chain(true, row);
		B.Chain(false, row);
		B.Set(merch, "chooseCharPanels", panels);
		MenuList list = Node("MerchList", window.transform).AddComponent<MenuList>();
		B.Set(merch, "merchList", list);
		B.Set(list, "templateItem", Template<MerchMenuItem>(window.transform, "OnClick"));
		B.Set(merch, "partyMerchFakeButton", Button(Node("PartyButton", window.transform), merch.ClickParty));
		B.Set(merch, "barryConfirmButton", Button(Node("BarryConfirm", window.transform), merch.BarryTeaPartyConfirm));
		Fill(merch);
		// This call comes after Fill, which makes barryPopupContainer and barryPopupStockCostText.
		// barryConfirmButton was set above.
		B.Inside(merch, "barryPopupContainer", "barryPopupStockCostText", "barryConfirmButton");
		Hide(B.Get<GameObject>(merch, "barryPopupContainer"));
		Hide(window);
	}

	static void Gigs(GigsUI gigs)
	{
		GameObject window = Node("GigsWindow", gigs.transform);
		B.Set(gigs, "gigsWindow", window);
		// The main gig button has no click handler. Selecting it, through SelectableItem's
		// onSelect, shows the main gig.
		GameObject mainGig = Button(Node("MainGigButton", window.transform), null);
		B.Set(Selectable(mainGig), "onSelect", B.Event(gigs.ShowMainGig));
		B.Set(gigs, "mainGigButton", mainGig);
		MenuList list = Node("SideGigs", window.transform).AddComponent<MenuList>();
		B.Set(gigs, "sideGigs", list);
		GameObject row = Template<SideGigMenuItem>(window.transform, null);
		// Each side gig row has three status icons: Undiscovered, Discovered and Complete.
		B.Set(row.GetComponent<SideGigMenuItem>(), "icons", new List<GameObject> { Node("Undiscovered", row.transform), Node("Discovered", row.transform), Node("Complete", row.transform) });
		B.Set(list, "templateItem", row);
		var prefabs = new ItemTypeGameObjectDictionary();
		// Makes one reward prefab with an icon for each ItemType value. Bops use a single prefab
		// without one.
		foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
			prefabs[type] = Reward(type.ToString(), true);
		B.Set(gigs, "itemTypePrefabs", prefabs);
		B.Set(gigs, "bopsPrefab", Reward("Bops", false));
		Fill(gigs);
		Hide(window);
	}

	// A side gig's reward prefab: an Animator (state "Complete") and, for an item, its icon child "CompleteBG".
	static GameObject Reward(string name, bool icon)
	{
		// CreatePrefab takes a builder, and the object is switched on inside it before it is
		// returned.
		return Engine.CreatePrefab(() =>
		{
			GameObject go = B.Object("Reward" + name, null, typeof(RectTransform), typeof(Animator));
			if (icon)
				Node("CompleteBG", go.transform).AddComponent<Image>();
			go.SetActive(true);
			return go;
		});
	}

	static ShopsMenuUI Shop(Transform ui, MenuAudio audio)
	{
		ShopsMenuUI shop = Object<ShopsMenuUI>("ShopsMenuUI", ui);
		shop.menuAudio = audio;
		shop.shopWindow = Node("ShopWindow", shop.transform).AddComponent<Animator>();
		// The owner quote is a TextMeshProUGUI with a typewriter effect on the same object.
		shop.ownerQuote = Node("OwnerQuote", shop.shopWindow.transform).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TextMeshProTypewriterEffect>();
		shop.shopMenuList = Node("ShopList", shop.shopWindow.transform).AddComponent<MenuList>();
		B.Set(shop.shopMenuList, "templateItem", Template<ShopMenuItem>(shop.shopWindow.transform, "OnClick"));
		shop.purchaseButton = Button(Node("PurchaseButton", shop.transform), shop.PurchaseCurrentItem);
		Fill(shop);
		// The confirm window holds the item's name, price and icon and the purchase button.
		foreach (Component part in new Component[] { shop.confirmItemName, shop.confirmItemPrice, shop.confirmItemIcon, shop.purchaseButton.transform })
			part.transform.SetParent(shop.confirmContainer.transform, false);
		// confirmContainer and the confirm item parts exist only after Fill, which is why the
		// reparenting above comes after it.
		Hide(shop.confirmContainer);
		Hide(shop.shopWindow.gameObject);
		ShopsMenuRoot root = null;
		ShopsConfirmMenu confirm = null;
		// root and confirm hold the behaviours made by each state's first factory, so the Back
		// callback calls OnBack on that same instance. ShopEnter opens ShopRoot and
		// ConfirmPurchase opens Confirm. Confirm returns to ShopRoot on PurchasedItem or
		// BackButton.
		shop.gameObject.AddComponent<AnimatorStates>()
			.State("Closed")
			.State("ShopRoot", () => root = B.Behaviour<ShopsMenuRoot>(), () => B.Back(() => root.OnBack())).Move("Closed", "ShopEnter", "ShopRoot")
			.State("Confirm", () => confirm = B.Behaviour<ShopsConfirmMenu>(), () => B.Back(() => confirm.OnBack()))
			.Move("ShopRoot", "ConfirmPurchase", "Confirm").Move("Confirm", "PurchasedItem", "ShopRoot").Move("Confirm", "BackButton", "ShopRoot")
			.Move("ShopRoot", "BackButton", "Closed");
		return shop;
	}

	static BoosterUI Booster(Transform ui, MenuAudio audio)
	{
		// The booster is built like the shop, but its fields are reached by name through B.Set and
		// B.Get.
		BoosterUI booster = Object<BoosterUI>("BoosterUI", ui);
		B.Set(booster, "menuAudio", audio);
		GameObject window = Node("MainWindow", booster.transform);
		B.Set(booster, "mainWindow", window);
		B.Set(booster, "ownerQuote", Node("OwnerQuote", window.transform).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TextMeshProTypewriterEffect>());
		MenuList list = Node("BoostList", window.transform).AddComponent<MenuList>();
		B.Set(list, "templateItem", Template<BoosterMenuItem>(window.transform, "OnClick"));
		B.Set(booster, "shopMenuList", list);
		B.Set(booster, "confirmButton", Button(Node("BoostButton", booster.transform), booster.BoostCurrentItem));
		Fill(booster);
		foreach (Component part in new Component[] { B.Get<TextMeshProUGUI>(booster, "confirmItemName"), B.Get<TextMeshProUGUI>(booster, "confirmItemPrice"),
			B.Get<Image>(booster, "confirmItemIcon"), B.Get<GameObject>(booster, "confirmButton").transform })
			part.transform.SetParent(B.Get<GameObject>(booster, "confirmContainer").transform, false);
		Hide(B.Get<GameObject>(booster, "confirmContainer"));
		Hide(window);
		BoosterMenuRoot root = null;
		BoosterConfirmMenu confirm = null;
		// Uses the same graph as the shop, with BoosterRoot in place of ShopRoot.
		booster.gameObject.AddComponent<AnimatorStates>()
			.State("Closed")
			.State("BoosterRoot", () => root = B.Behaviour<BoosterMenuRoot>(), () => B.Back(() => root.OnBack())).Move("Closed", "ShopEnter", "BoosterRoot")
			.State("Confirm", () => confirm = B.Behaviour<BoosterConfirmMenu>(), () => B.Back(() => confirm.OnBack()))
			.Move("BoosterRoot", "ConfirmPurchase", "Confirm").Move("Confirm", "PurchasedItem", "BoosterRoot").Move("Confirm", "BackButton", "BoosterRoot")
			.Move("BoosterRoot", "BackButton", "Closed");
		return booster;
	}

	// The HUD: party vitals with stock, play time, the gig notice, the dialogue UI; the skip button's sequence.
	static void Hud(FieldMain main, Transform ui)
	{
		// The HUD object starts inactive and is switched on only at the end, after the vitals,
		// play time and gig notice are filled.
		GameObject hud = B.Object("FieldHUD", ui, typeof(RectTransform));
		FieldVitalsUI vitals = hud.AddComponent<FieldVitalsUI>();
		B.Set(vitals, "UI", hud);
		B.Set(vitals, "charPanels", Panels(hud.transform, "VitalsPanel", 3));
		Fill(vitals);
		Fill(hud.AddComponent<PlaytimeDisplay>());
		Fill(Node("GigNotification", hud.transform).AddComponent<GigNotification>());
		// The dialogue UI that the Dialogue Manager shows the lines on: a subtitle panel styled per speaker, with voice.
		GameObject dialogue = Node("DialogueUI", ui);
		VoiceTexturePanel panel = Node("SubtitlePanel", dialogue.transform).AddComponent<VoiceTexturePanel>();
		// Fill makes the typewriterEffect child, and the subtitle text is added to that same
		// object so the typewriter and the text share it.
		VoiceTexturePanelRefs refs = Fill(panel.gameObject.AddComponent<VoiceTexturePanelRefs>());
		panel.subtitleText = refs.typewriterEffect.gameObject.AddComponent<TextMeshProUGUI>();
		Hide(panel.gameObject);
		// A dialogue UI already set on the Dialogue Manager is kept, and this one is used only
		// when none is set.
		if (DialogueManager.instance.displaySettings.dialogueUI == null)
			DialogueManager.instance.displaySettings.dialogueUI = dialogue;
		// The skip job's sequence: it hands on to SkipButton.FastForward.
		B.Set(main.skipButton, "skipSequenceText", "SendMessage(FastForward,,Skip)");
		hud.SetActive(true);
	}

	// ---- small helpers ----

	// An active UI child (RectTransform).
	static GameObject Node(string name, Transform parent)
	{
		GameObject go = B.Object(name, parent, typeof(RectTransform));
		go.SetActive(true);
		return go;
	}

	// An inactive UI object carrying T.
	static T Object<T>(string name, Transform parent) where T : Component
	{
		return B.Object(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
	}

	static void Hide(GameObject go)
	{
		go.SetActive(false);
	}

	static GameObject Button(GameObject go, Action click)
	{
		// Reuses a Button already on the object. A null click adds no listener, which Gigs and
		// Template rely on.
		Button b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		if (click != null)
			b.onClick.AddListener(click);
		return go;
	}

	// A popup's continue button: it takes the focus once enabled, and closes the popup.
	static void Continue(StealFocus focus, Action close)
	{
		B.Set(focus, "onEnable", true);
		Button(focus.gameObject, close);
	}

	static SelectableItem Selectable(GameObject go)
	{
		// Adds SelectableItem and an Animator only where they are missing, and points the item at
		// that Animator.
		SelectableItem s = go.GetComponent<SelectableItem>() ?? go.AddComponent<SelectableItem>();
		B.Set(s, "animator", go.GetComponent<Animator>() ?? go.AddComponent<Animator>());
		return s;
	}

	// A list row template (inactive, as MenuList activates its copies): T with a Button calling T's click method.
	static GameObject Template<T>(Transform parent, string click) where T : Component
	{
		// The template is named after T, such as ShopMenuItem, and stays inactive.
		GameObject go = B.Object(typeof(T).Name, parent, typeof(RectTransform), typeof(Animator));
		T item = go.AddComponent<T>();
		Selectable(go);
		// click names a method on T. CreateDelegate binds it to this item as a parameterless
		// Action and throws if T has no such method.
		Button(go, click == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), item, click));
		Fill(item);
		return go;
	}

	static List<CharacterPanel> Panels(Transform parent, string name, int count)
	{
		var panels = new List<CharacterPanel>();
		// Makes count panels named name plus index, such as VitalsPanel0 to VitalsPanel2, each
		// with characterIndex equal to its index.
		for (int i = 0; i < count; i++)
		{
			GameObject go = Node(name + i, parent);
			Selectable(go);
			CharacterPanel p = go.AddComponent<CharacterPanel>();
			B.Set(p, "characterIndex", i);
			foreach (string bar in new[] { "lifeBar", "hypeBar" })
			{
				LiveNumberBar b = Node(bar, go.transform).AddComponent<LiveNumberBar>();
				// Each life and hype bar animates at speed 100 and is filled before it is stored
				// on the panel.
				B.Set(b, "sliderAnimatingSpeed", 100f);
				B.Set(p, bar, Fill(b));
			}
			panels.Add(Fill(p));
		}
		return panels;
	}

	// Fills the inspector fields left empty, as the scene file holds them: a child carrying the field's component (the
	// game's own components filled in turn), a bare child for a GameObject, an empty list, a child per key for an
	// enum-keyed GameObject dictionary.
	public static T Fill<T>(T c, int depth = 3) where T : Component
	{
		// Walks from the concrete type up to MonoBehaviour, not including it. DeclaredOnly lists
		// only each level's own fields, so no field is visited twice.
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type ft = f.FieldType;
				// For a dictionary type, the generic arguments of its base class give the key and
				// value types.
				Type[] pair = ft.BaseType != null && ft.BaseType.IsGenericType ? ft.BaseType.GetGenericArguments() : null;
				// Skips fields that already hold a value, which includes every value-type field
				// because its boxed value is never null. Also skips NonSerialized fields and
				// private fields without SerializeField.
				if (f.GetValue(c) != null || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					continue;
				if (ft == typeof(GameObject))
					f.SetValue(c, Node(f.Name, c.transform));
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
				{
					Component part = Node(f.Name, c.transform).AddComponent(ft);
					if (part is ScrollRect sr)
						sr.content = (RectTransform)Node("Content", part.transform).transform;
					// Only the game's own component types, those in MainMenuUI's assembly, are
					// filled recursively, with depth one lower each time. From the default 3, the
					// calls go 3, 2, 1, 0, and components made at depth 0 are left unfilled, which
					// also ends any reference cycle.
					if (depth > 0 && ft.Assembly == typeof(MainMenuUI).Assembly)
						Fill(part, depth - 1);
					f.SetValue(c, part);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(ft));
				else if (pair != null && pair.Length == 2 && pair[0].IsEnum && pair[1] == typeof(GameObject))
				{
					// Makes one child node per enum value, named after the value.
					var dict = (System.Collections.IDictionary)Activator.CreateInstance(ft);
					foreach (object key in Enum.GetValues(pair[0]))
						dict[key] = Node(key.ToString(), c.transform);
					f.SetValue(c, dict);
				}
			}
		// ItemWindow types also get B.Sections once their fields exist.
		if (c is ItemWindow window)
			B.Sections(window);
		return c;
	}
}
