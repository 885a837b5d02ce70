// The developer menu of the Field scene, one test a handler family, driven through its UI (buttons, toggles,
// sliders, dropdowns) and the BackQuote key.
using System.Linq;
using Core;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test reaches the Field scene and opens the menu with the BackQuote key, as the developer
/// does, instead of switching on its object directly.
/// </summary>
public class DevMenuTests : GameTest
{
	/// <summary>
	/// Looks up a control by its path under the DevMenu child of DevMenuScene.Root; the NotNull
	/// check makes a moved or renamed control fail at the lookup instead of at GetComponent on
	/// null.
	/// </summary>
	static T Part<T>(string path) where T : Component
	{
		Transform t = DevMenuScene.Root.Find("DevMenu/" + path);
		Assert.NotNull(t);
		return t.GetComponent<T>();
	}

	// A mouse click on the menu's object through the input module, with a slider's value or a dropdown's option.
	static void Click(string path, string value = null)
	{
		// The value string travels with the click to the input module; one frame runs after each
		// click, so the assertions that follow see the state one update later.
		CommonObjects.GetInputModule().Click(Part<Selectable>(path).gameObject, value);
		Engine.RunFrames(1);
	}

	// Opens the menu as the developer does (BackQuote).
	static void Open()
	{
		Input.PressKey(KeyCode.BackQuote);
		Engine.RunFrames(2);
		// Checks activeSelf, so the menu object itself must have been switched on, not only a
		// parent.
		Assert.True(DevMenuScene.Root.Find("DevMenu").gameObject.activeSelf);
	}

	[Fact]
	public void BackQuoteTogglesTheMenuAndTheMouse()
	{
		StartNewGameToField();
		GameObject menu = DevMenuScene.Root.Find("DevMenu").gameObject;
		Assert.False(menu.activeSelf);
		Input.PressKey(KeyCode.BackQuote);
		Engine.RunFrames(2);
		Assert.True(menu.activeSelf);
		// Opening must also allow mouse and touch input and show the cursor; closing is checked
		// only for turning mouse input back off.
		Assert.True(CommonObjects.GetInputModule().allowMouseInput && CommonObjects.GetInputModule().allowTouchInput);
		Assert.True(Cursor.visible);
		Input.PressKey(KeyCode.BackQuote);
		Engine.RunFrames(2);
		Assert.False(menu.activeSelf);
		Assert.False(CommonObjects.GetInputModule().allowMouseInput);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InventoryButtonsGrantEverythingAndUnlock()
	{
		StartNewGameToField();
		Open();
		// One click must fill the party to three, add an item of each listed prefix and set both
		// Lua flags, while "Sound Check" must stay out of the inventory.
		Click("Inventory/AddAllInventory");
		Party party = CommonObjects.GetParty();
		Assert.Equal(3, party.Chars.Count);
		Inventory inventory = CommonObjects.GetInventory();
		foreach (string item in new[] { "[Mod] Feedback Loop", "[Patch] Thick Skin", "[Merch] Tour Poster", "[Key Merch] Backstage Pass", "[Stock] Crate", "[Beat] Kick Drum" })
			Assert.True(inventory.HasItem(item), item);
		Assert.False(inventory.HasItem("Sound Check"));
		Assert.True(DialogueLua.GetVariable("HotTips.SeenJam").AsBool);
		Assert.True(DialogueLua.GetVariable("Common.FastTravelUnlocked").AsBool);

		// UnlockPerformances must set Common.PerformanceUnlockedState to 2, and the AllowEscape
		// toggle, clicked like a button, must turn on party.AllowEscapeOverride.
		Click("Inventory/UnlockPerformances");
		Assert.Equal(2, DialogueLua.GetVariable("Common.PerformanceUnlockedState").AsInt);
		Click("Checkboxes/AllowEscape");
		Assert.True(party.AllowEscapeOverride);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PartyButtonsAndSlidersSetTheParty()
	{
		StartNewGameToField();
		Open();
		Party party = CommonObjects.GetParty();
		Click("Party/Party2/Button");
		// Party2 must leave Faye and Ian, compared in order by CodeName.
		Assert.Equal(new[] { "Faye", "Ian" }, party.Chars.Select(c => c.CodeName));

		// Slider values arrive as the click's string: "1234" must land in party.money and be
		// echoed on the Bops label.
		Click("Bops", "1234");
		Assert.Equal(1234, party.money);
		Assert.Equal("1234", Part<TextMeshProUGUI>("Bops/Label").text);
		// The maximum of 9 is set before the stock of 7, and both must keep the values entered.
		Click("MaxStock", "9");
		Click("Stock", "7");
		Assert.Equal(9, party.stockMaximum);
		Assert.Equal(7, party.stock);

		// FallenOne must set every member's life to exactly 1; the level change to 5 that follows
		// must then restore each to its MaxLife.
		Click("Values/FallenOne");
		Assert.All(party.Chars, c => Assert.Equal(1f, c.CombatantRef.CurrentLife));
		Click("Level", "5");
		Assert.Equal(5, party.level);
		Assert.All(party.Chars, c => Assert.Equal(c.CombatantRef.Current.MaxLife, c.CombatantRef.CurrentLife));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuickSaveAndLoadUseTheCheckedSlot()
	{
		StartNewGameToField();
		Open();
		// Clicking QuickSave/2 checks slot 2, which the Save button then writes, with 321 as the
		// money to come back.
		Click("QuickSave/2");
		CommonObjects.GetParty().money = 321;
		Click("QuickSave/Save/Button");
		Assert.True(PixelCrushers.SaveSystem.storer.HasDataInSlot("", 2));

		// The money is changed to 5 after saving, so reading 321 again shows that the load came
		// from slot 2; the field reloads, so RunUntil allows up to 1200 frames.
		CommonObjects.GetParty().money = 5;
		Click("QuickSave/Load/Button");
		Assert.True(Engine.RunUntil(() => TitleScene.FieldLoaded() && CommonObjects.GetParty().money == 321, 1200));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BreadcrumbAppliesItsSaveAndLoadsItsMap()
	{
		StartNewGameToField();
		Open();
		TMP_Dropdown saves = Part<TMP_Dropdown>("Breadcrumbs/Saves");
		Assert.Equal("Beach Arrival", saves.options[0].text);
		// Loading the first breadcrumb must switch to Beach, set its saved flag and put the player
		// at FromTown, leaving exactly one FieldPlayer and one DevMenu, so the load must not
		// duplicate them.
		Click("Breadcrumbs/Load");
		Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Beach").isLoaded && TitleScene.FieldLoaded(), 1200));
		Assert.True(DialogueLua.GetVariable("HotTips.SeenJam").AsBool);
		Assert.Equal(GameObject.Find("FromTown").transform.position, CommonObjects.GetFieldPlayer().transform.position);
		Assert.Single(Object.FindObjectsOfType<Field.FieldPlayer>());
		Assert.Single(Object.FindObjectsOfType<global::DevMenu.DevMenu>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuickWarpsIndexTheWarpsWarpAndSkip()
	{
		StartNewGameToField();
		Open();
		Click("QuickWarps/AddNewWarps");
		// The area and then the exit are picked by option text before Warp; the player must end
		// exactly on BeachTravelSpot once Beach is loaded and no conversation runs.
		Click("QuickWarps/Areas", "Beach");
		Click("QuickWarps/Exits", "BeachTravelSpot");
		Click("QuickWarps/Warp");
		Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Beach").isLoaded && !DialogueManager.isConversationActive, 1200));
		Assert.Equal(GameObject.Find("BeachTravelSpot").transform.position, CommonObjects.GetFieldPlayer().transform.position);

		Transform faye = CommonObjects.GetParty().allChars[0].transform;
		// The cutscene is started with Faye as both actor and conversant; SkipCutscene must end it
		// within the click's frame, and two frames later the Seq flags must be set and
		// SmoothFollow2D enabled again.
		DialogueManager.instance.StartConversation("Roadie Cutscene", faye, faye);
		Engine.RunFrames(2);
		Click("QuickWarps/SkipCutscene");
		Assert.False(DialogueManager.isConversationActive);
		Engine.RunFrames(2);
		Assert.True(DialogueLua.GetVariable("Seq.Skipped").AsBool && DialogueLua.GetVariable("Seq.SkipSequence").AsBool);
		Assert.True(CommonObjects.GetSmoothFollow2D().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LaunchCombatStartsTheTroopAndTheCombatButtonsAct()
	{
		StartNewGameToField();
		Open();
		// SameFrame must write Speed 35 to the Python item straight away, before combat exists;
		// the RunUntil then waits for a CombatMain with at least one enemy.
		Click("LaunchCombat/SameFrame");
		Assert.Equal(35, DialogueManager.MasterDatabase.GetItem("[Enemy] Python").LookupInt("Speed"));
		Assert.True(Engine.RunUntil(() => CommonObjects.CombatMainExists() && CommonObjects.GetCombatMain().targeting.GetEnemies().Count > 0, 1200));

		GameObject menu = DevMenuScene.Root.Find("DevMenu").gameObject;
		// The menu must stay active in the hierarchy after the switch to combat.
		Assert.True(menu.activeInHierarchy);
		Click("Values/FallenOneEnemy");
		Assert.All(CommonObjects.GetCombatMain().targeting.GetEnemies(), e => Assert.Equal(1f, e.CombatantRef.CurrentLife));
		Click("Values/HundredPercentBeatDrop");
		Assert.Equal(100, DialogueManager.MasterDatabase.GetItem("[Enemy] Python").LookupInt("BeatDropChance"));
		Click("Values/FullGlam");
		// glam is read through Build.Get by name and must equal the DamageCalc's glamMax after
		// FullGlam.
		Assert.Equal(CommonObjects.GetDamageCalc().glamMax, Build.Get<int>(CommonObjects.GetCombatMain(), "glam"));

		// An achievement is popped first, so ResetAchievements has something to clear.
		CommonObjects.GetGlobal().gamestoreManager.ActiveGamestore.PopAchievement("ACH_DOORS");
		Assert.NotEmpty(Galaxy.Api.GalaxyInstance.Achievements);
		Click("LaunchCombat/ResetAchievements");
		Assert.Empty(Galaxy.Api.GalaxyInstance.Achievements);
		Assert.Empty(Engine.Errors);
	}
}
