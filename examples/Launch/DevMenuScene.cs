// The start: the Field scene's developer menu (the DevMenu objects), its panels and the UI that calls their handlers.
using System.Collections.Generic;
using System.IO;
using DevMenu;
using Field;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the developer menu in code. The result is a canvas carrying the DevMenu component, with
/// one child that holds every panel, and each panel is a Dev* component whose handlers are wired to
/// new buttons, toggles, sliders and dropdowns. Build.Object and Build.Child make inactive objects,
/// so Build wires everything first. It then switches on the panel tree with Activate and turns on
/// the root last, so all components wake together. Breadcrumbs reads the breadcrumb save files from
/// the data folder for their panel, and Root keeps the canvas from the latest call.
/// </summary>
public static class DevMenuScene
{
	// The breadcrumb saves shipped with the data (src/Data/breadcrumbs/*.json, SaveSystem JSON).
	const string BreadcrumbFolder = "breadcrumbs";

	// The last menu built (its root object, which carries DevMenu).
	public static Transform Root;

	// Builds the menu under parent (the Field scene's root) and activates it; the "DevMenu" child holds the panels.
	public static global::DevMenu.DevMenu Build(Transform parent = null)
	{
		GameObject root = global::Build.Object("DevMenuCanvas", parent, typeof(global::DevMenu.DevMenu));
		// Root is overwritten on every call, so after two builds it points only at the second
		// canvas.
		Root = root.transform;
		Transform menu = global::Build.Object("DevMenu", root.transform).transform;

		DevCheckboxes checkboxes = Panel<DevCheckboxes>("Checkboxes", menu);
		Toggle escape = global::Build.Child<Toggle>("AllowEscape", checkboxes.transform);
		escape.onValueChanged.AddListener(checkboxes.ToggleAllowEscape);

		GameObject party = global::Build.Object("Party", menu);
		DevPartyButton all3 = null;
		// Makes three buttons with index 0, 1 and 2, and each calls SetParty on its own panel.
		// After the loop all3 holds the last one, index 2, which the inventory panel gets as
		// all3Button.
		for (int i = 0; i < 3; i++)
		{
			DevPartyButton b = Panel<DevPartyButton>("Party" + (i + 1), party.transform);
			b.index = i;
			Button(b.transform, "Button", b.SetParty);
			all3 = b;
		}

		DevInventory inventory = Panel<DevInventory>("Inventory", menu);
		// The panel gets the master database as it stands at the moment Build runs.
		inventory.database = DialogueManager.MasterDatabase;
		inventory.all3Button = all3;
		Button(inventory.transform, "AddAllInventory", inventory.AddAllInventory);
		Button(inventory.transform, "UnlockPerformances", inventory.UnlockPerformances);
		Button(inventory.transform, "LogBattleInfo", inventory.LogBattleInfo);
		Button(inventory.transform, "LogInventory", inventory.LogInventory);

		DevLaunchCombat combat = Panel<DevLaunchCombat>("LaunchCombat", menu);
		// Each combat dropdown starts with one option, the troop or background named in
		// CombatScene. SameFrame launches a different troop, set just below.
		combat.troopDropdown = Dropdown("Troop", combat.transform, new List<string> { CombatScene.ShrubTroop });
		combat.backgroundDropdown = Dropdown("Background", combat.transform, new List<string> { CombatScene.Background });
		combat.sameFrameTroop = CombatScene.PythonTroop;
		Button(combat.transform, "Launch", combat.LaunchCombat);
		Button(combat.transform, "SameFrame", combat.SameFrame);
		Button(combat.transform, "ResetAchievements", combat.ResetAchievements);

		DevLoadBreadcrumb breadcrumb = Panel<DevLoadBreadcrumb>("Breadcrumbs", menu);
		// The saves dropdown starts with no options. The loaded files go to the panel separately
		// as breadcrumbSaves, already sorted by name.
		breadcrumb.breadcrumbs = Dropdown("Saves", breadcrumb.transform, new List<string>());
		breadcrumb.breadcrumbSaves = Breadcrumbs();
		Button(breadcrumb.transform, "Load", breadcrumb.LoadBreadcrumb);

		// The number is the slider's maxValue, and the minimum stays at the Slider default. For
		// example, Level runs up to 20 and Bops up to 99999.
		SliderPanel("Bops", menu, 99999, v => v.SetBops);
		SliderPanel("Level", menu, 20, v => v.SetLevel);
		SliderPanel("Stock", menu, 99, v => v.SetCurrentStock);
		SliderPanel("MaxStock", menu, 99, v => v.SetMaxStock);
		DevPartyValues values = Panel<DevPartyValues>("Values", menu);
		values.numericText = global::Build.Child<TextMeshProUGUI>("Label", values.transform);
		Button(values.transform, "Recovery", values.Recovery);
		Button(values.transform, "FallenOne", values.FallenOne);
		Button(values.transform, "FallenOneEnemy", values.FallenOneEnemy);
		Button(values.transform, "FullGlam", values.FullGlam);
		Button(values.transform, "HundredPercentBeatDrop", values.HundredPercentBeatDrop);

		GameObject quickSave = global::Build.Object("QuickSave", menu);
		DevQuickSaveButton save = Panel<DevQuickSaveButton>("Save", quickSave.transform);
		Button(save.transform, "Button", save.Save);
		DevQuickSaveButton load = Panel<DevQuickSaveButton>("Load", quickSave.transform);
		Button(load.transform, "Button", load.Load);
		// Makes three slot checkboxes named "0", "1" and "2", and each toggle reports to the
		// SetSlot of its own DevQuickSaveCheckbox.
		for (int i = 0; i < 3; i++)
		{
			DevQuickSaveCheckbox box = Panel<DevQuickSaveCheckbox>(i.ToString(), quickSave.transform);
			Toggle t = box.gameObject.AddComponent<Toggle>();
			t.onValueChanged.AddListener(box.SetSlot);
		}

		DevQuickWarps warps = Panel<DevQuickWarps>("QuickWarps", menu);
		// The warp panel carries its own MapWarp with ignoreQuickWarp set. It also has a
		// DialogueSystemTrigger for the Warps/Warp conversation whose sequence sends PrimeWarp to
		// the listener.
		MapWarp own = warps.gameObject.AddComponent<MapWarp>();
		own.ignoreQuickWarp = true;
		DialogueSystemTrigger trigger = warps.gameObject.AddComponent<DialogueSystemTrigger>();
		trigger.sequence = "SendMessage(PrimeWarp,,listener)";
		trigger.conversation = "Warps/Warp";
		// Both warp dictionaries start empty. Picking an area in the first dropdown calls
		// PopulateExits to fill the second.
		warps.areaWarpMap = new StringListStringDictionary();
		warps.mapWarpsDict = new StringMapWarpDictionary();
		warps.quickWarps = global::Build.Object("Warps", warps.transform);
		warps.areaDropdown = Dropdown("Areas", warps.transform, new List<string>());
		warps.exitsDropdown = Dropdown("Exits", warps.transform, new List<string>());
		warps.areaDropdown.onValueChanged.AddListener(warps.PopulateExits);
		Button(warps.transform, "AddNewWarps", warps.AddNewWarps);
		Button(warps.transform, "Warp", warps.Warp);
		Button(warps.transform, "SkipCutscene", warps.SkipCutsceneOld);
		Button(warps.transform, "SwapInCombat", warps.SwapInCombat);

		// Activate switches on menu and everything under it while root is still off.
		// root.SetActive then wakes the whole tree in one step.
		Activate(menu);
		root.SetActive(true);
		return root.GetComponent<global::DevMenu.DevMenu>();
	}

	static T Panel<T>(string name, Transform parent) where T : Component
	{
		return global::Build.Child<T>(name, parent);
	}

	static Button Button(Transform parent, string name, System.Action handler)
	{
		Button b = global::Build.Child<Button>(name, parent);
		b.onClick.AddListener(handler);
		return b;
	}

	static TMP_Dropdown Dropdown(string name, Transform parent, List<string> options)
	{
		TMP_Dropdown d = global::Build.Child<TMP_Dropdown>(name, parent);
		d.captionText = global::Build.Child<TextMeshProUGUI>("Label", d.transform);
		d.AddOptions(options);
		return d;
	}

	/// <summary>
	/// handler maps the panel just made to one of its own setters, so each slider drives the
	/// DevPartyValues on its own object. For example, SliderPanel("Stock", menu, 99, v =&gt;
	/// v.SetCurrentStock) wires the Stock slider to that panel's SetCurrentStock.
	/// </summary>
	static void SliderPanel(string name, Transform parent, float max, System.Func<DevPartyValues, System.Action<float>> handler)
	{
		DevPartyValues v = Panel<DevPartyValues>(name, parent);
		v.numericText = global::Build.Child<TextMeshProUGUI>("Label", v.transform);
		Slider s = v.gameObject.AddComponent<Slider>();
		s.maxValue = max;
		s.onValueChanged.AddListener(handler(v));
	}

	/// <summary>
	/// Reads every .json file in the breadcrumbs folder beside database.seq.json into a TextAsset
	/// named after the file without its extension. The ordinal sort puts capitals before lower
	/// case, so "Zone" comes before "act1". An empty folder gives an empty list, and
	/// Directory.GetFiles throws if the folder does not exist.
	/// </summary>
	static List<TextAsset> Breadcrumbs()
	{
		List<TextAsset> saves = new List<TextAsset>();
		string folder = Path.GetDirectoryName(Scenes.DataPath("database.seq.json"));
		foreach (string file in Directory.GetFiles(Path.Combine(folder, BreadcrumbFolder), "*.json"))
		{
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			saves.Add(asset);
		}
		saves.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return saves;
	}

	// Activates every object below t (the scene file has them active); t's own activation is the caller's.
	static void Activate(Transform t)
	{
		// Children are switched on depth first, before their parent, and the last step of each
		// call switches on t itself.
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
		t.gameObject.SetActive(true);
	}
}
