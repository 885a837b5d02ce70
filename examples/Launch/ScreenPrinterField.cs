// The start's screen in the field: the party line, the player (and its physics layer but Default), the camera, the
// enemies and the people on the map, the use prompt, the dialogue, the HUD and the field's popups, the main menu's
// tabs, the shop, booster and treasure windows, the developer menu.
using System.Text;
using Field;
using Field.UI;
using TMPro;
using UnityEngine;

public static partial class ScreenPrinter
{
	static void PrintField(StringBuilder sb)
	{
		Core.Party party = CommonObjects.GetParty();
		sb.Append("party:");
		for (int i = 0; i < party.Chars.Count; i++)
			sb.Append(i == party.ActiveIndex() ? " *" : " ").Append(party.Chars[i].name);
		sb.AppendLine("  " + party.GetBandLevelString() + "  money " + party.money + "  play time " + CommonObjects.GetGlobal().playTimer.GetPlaytimeString(true));
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null)
			sb.AppendLine("player at " + At(player.transform) + (player.layer == 0 ? "" : "  layer " + LayerMask.LayerToName(player.layer)));
		UsableEvents usable = player == null ? null : player.GetComponentInChildren<UsableEvents>(true);
		if (usable != null && Shown(usable.selector))
			sb.AppendLine("prompt: " + usable.selector.GetComponentInChildren<TextMeshProUGUI>(true).text);
		FieldMain main = Object.FindObjectOfType<FieldMain>();
		if (main == null)
			return;
		PrintActors(sb, main);
		Window(sb, "hud", Object.FindObjectOfType<FieldVitalsUI>());
		Window(sb, "ability", main.fieldAbilitiesUI);
		Window(sb, "hot tip", main.hotTipsUI);
		Window(sb, "fast travel", main.fastTravelUI);
		PrintMainMenu(sb, main.mainMenuUI);
		if (main.shopUI != null)
			Window(sb, "shop", main.shopUI.shopWindow, main.shopUI);
		if (main.boosterUI != null)
			Window(sb, "booster", Get<GameObject>(main.boosterUI, "mainWindow"), main.boosterUI);
		Window(sb, "money", CommonObjects.GetGlobalUI().moneyDisplay);
		PrintOverFight(sb, main);
	}

	// The camera, each active enemy (with its "!" while it shows) and each person on the map: where each stands (and
	// which way it faces).
	static void PrintActors(StringBuilder sb, FieldMain main)
	{
		sb.AppendLine("camera at " + At(main.cameraFollow.transform));
		foreach (FieldEnemy enemy in Object.FindObjectsOfType<FieldEnemy>())
			sb.AppendLine("enemy " + enemy.name + " at " + At(enemy.transform) + Facing(enemy) + (Shown(Get<GameObject>(enemy, "exclamation")) ? " !" : ""));
		foreach (FieldNPC npc in Object.FindObjectsOfType<FieldNPC>())
			sb.AppendLine(npc.name + " at " + At(npc.transform) + Facing(npc));
	}

	// A position to the hundredth (+ 0 turns a rounded -0 into 0).
	static string At(Transform t)
	{
		return (Mathf.Round(t.position.x * 100f) / 100f + 0f) + ", " + (Mathf.Round(t.position.y * 100f) / 100f + 0f);
	}

	static string Facing(Component c)
	{
		FieldEntity entity = c.GetComponent<FieldEntity>();
		return entity.sprite.flipX != entity.graphicFacesLeft ? " facing left" : " facing right";
	}

	// What the field shows in combat too: the treasure window (a beat drop), the developer menu.
	static void PrintOverFight(StringBuilder sb, FieldMain main)
	{
		if (main.treasureUI != null)
			Window(sb, "treasure", main.treasureUI.window, main.treasureUI);
		Window(sb, "dev menu", DevMenuScene.Root == null ? null : DevMenuScene.Root.Find("DevMenu"));
	}

	// The main menu: its root (party, stock, money, EXP, level, the tabs' buttons) and the open tab.
	static void PrintMainMenu(StringBuilder sb, MainMenuUI menu)
	{
		if (menu == null)
			return;
		Window(sb, "main menu", Get<GameObject>(menu, "mainMenu"), menu);
		Window(sb, "gear", Get<CanvasGroup>(menu.gear, "gearWindow"), menu.gear);
		Window(sb, "merch", Get<GameObject>(menu.merch, "merchWindow"), menu.merch);
		Window(sb, "gigs", Get<GameObject>(menu.gigs, "gigsWindow"), menu.gigs);
		Window(sb, "hot tips", Get<GameObject>(menu.hotTips, "window"), menu.hotTips);
		Window(sb, "config", menu.configMenu);
		if (Shown(Get<GameObject>(menu, "quitConfirmContainer")))
			sb.AppendLine("quit to title? " + Row(Get<GameObject>(menu, "quitButton")));
	}
}
