// Combat: the battle jobs from their entries (the field's bridge, the turn menu, the queue, the staves, the AI, the
// end of a battle) on the start's Combat scene, then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using ArticyEnums;
using Combat;
using Combat.UI;
using Core;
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

	static string Errors() => string.Join("\n", Engine.Errors.Take(2));

	static bool MenuShows(CombatMain main) => main.ui.turnMenu.gameObject.activeInHierarchy && main.IsPlayerTurnMenuShowing();

	static string Selected() => EventSystem.current.currentSelectedGameObject?.GetComponent<TurnMenuItem>()?.data.title;

	static void Press(string action)
	{
		ReInput.players.GetPlayer(0).Press(action);
		Engine.RunFrames(3);
	}

	[Fact]
	public void ABattleFromTheFieldIsWonOnTheTurnMenuAndReturnsToTheField()
	{
		CombatMain main = EnterCombat();
		Party party = CommonObjects.GetParty();
		int exp = party.experience;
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
		Press("Submit");
		Press("Submit");
		Assert.True(Engine.RunUntil(() => !CommonObjects.CombatMainExists(), 300), "combat did not end");
		Assert.Equal(ExitState.VICTORY, CommonObjects.GetFieldPlayer().abilities.exitState);
		Assert.Empty(Engine.Errors);
	}
}
