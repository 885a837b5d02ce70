// The start's screen in combat: the party's panels (the active one marked), glam, the action bars (each by its
// combatant's name, the enemies' with their life status), both staves, the turn menu or its absence, the measure help,
// the victory window and the game-over screen.
using System.Collections.Generic;
using System.Text;
using Combat;
using Combat.UI;
using Global.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class ScreenPrinter
{
	static void PrintCombat(StringBuilder sb, CombatMain main)
	{
		CombatUI ui = main.ui;
		if (!Shown(ui) || ui.charPanels == null)
			return;
		foreach (CharacterPanel panel in ui.charPanels)
			if (Shown(panel))
			{
				List<string> texts = new List<string>();
				Walk(panel.transform, texts, texts, true, false);
				sb.AppendLine((Bool(panel, "Selected") ? "* " : "  ") + string.Join("  ", texts));
			}
		if (Shown(ui.glamBar) && !Bool(ui.glamBar, "Hidden"))
			sb.AppendLine("glam " + Get<TMPro.TextMeshProUGUI>(ui.glamBar, "numText").text);
		sb.Append("bars: ").Append(Bar(ui.playerActionBar, main.party.ActiveChar().DisplayName));
		if (main.pets != null && Shown(main.pets.currentPet))
			sb.Append("  ").Append(Bar(ui.petActionBar, main.pets.currentPet.articyItem.LookupValue("DisplayName")));
		foreach (Enemy enemy in main.targeting.GetEnemies())
			if (enemy.WorldComb.actionBar.SliderRef != null && enemy.WorldComb.actionBar.SliderRef.gameObject.activeSelf)
				sb.Append("  ").Append(Bar(enemy.WorldComb.actionBar.SliderRef, enemy.GetFullDisplayName(), true));
		sb.AppendLine();
		PrintStave(sb, "player stave", main.playerStave);
		PrintStave(sb, "enemy stave", main.enemyStave);
		if (Shown(ui.turnMenu))
			Window(sb, "turn menu", ui.turnMenu);
		else
			sb.AppendLine("turn menu: (none)");
		CombatCallForHelp help = ui.GetComponent<CombatCallForHelp>();
		List<MeasureHelpTab> tabs = Get<List<MeasureHelpTab>>(help, "helpTabs");
		if (tabs != null)
			foreach (MeasureHelpTab tab in tabs)
				Window(sb, "help " + tab.name, tab);
		Window(sb, "victory", ui.victoryWindow);
		if (Shown(Get<GameObject>(Get<ExperienceBar>(ui.victoryWindow, "EXPBar"), "levelUpMessage")))
			sb.AppendLine("  level up!");
		Window(sb, "game over", ui.transform.Find("GameOverUI"));
	}

	// A bool of the object's Animator (the state its controller shows).
	static bool Bool(Component c, string name)
	{
		Animator animator = c.GetComponent<Animator>();
		return animator != null && animator.GetBool(name);
	}

	// An action bar: who it stands for (by the name the game gives it), its fill and an enemy's life status.
	static string Bar(Slider slider, string who, bool enemy = false)
	{
		if (slider == null)
			return "";
		StaveSlider stave = slider.GetComponent<StaveSlider>();
		string text = who + " " + Mathf.RoundToInt(100 * slider.value / (slider.maxValue == 0 ? 1 : slider.maxValue)) + "%";
		if (enemy && stave != null && stave.HPStatus != null)
			text += " " + (StaveSlider.HPStatuses)stave.HPStatus.GetInteger("HPStatus");
		return text;
	}

	// A stave's measures as drawn (each slot's effect and modifier, "-" where clear), its bar effect and marker.
	static void PrintStave(StringBuilder sb, string title, Stave stave)
	{
		List<Stave.Slot> slots = Get<List<Stave.Slot>>(stave, "staveMeasures");
		if (slots == null || !stave.gameObject.activeInHierarchy)
			return;
		sb.Append(title + ":");
		for (int i = 0; i < slots.Count; i++)
		{
			sb.Append(i == 0 ? " " : " | ");
			sb.Append(stave.IsMeasureClear(i) ? "-" : stave.GetMeasure(i).LookupValue("DisplayName"));
			if (!stave.IsModifierClear(i))
				sb.Append(" +" + stave.GetModifier(i).LookupValue("DisplayName"));
		}
		if (!stave.IsBarEffectClear())
			sb.Append("  bar: " + stave.GetBarEffect().LookupValue("DisplayName"));
		sb.AppendLine();
	}
}
