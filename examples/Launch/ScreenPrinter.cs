// The start: what the player sees, in a few lines of text (the menu shown, the selected button, the save slots; in
// the field, the party, the usable's prompt and the dialogue line shown).
using System.Text;
using Global.UI;
using TitleScreen;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class ScreenPrinter
{
	public static string Print()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scenes:");
		for (int i = 0; i < SceneManager.sceneCount; i++)
			if (SceneManager.GetSceneAt(i).name != "")
				sb.Append(' ').Append(SceneManager.GetSceneAt(i).name);
		sb.AppendLine();
		if (TitleScene.UI != null)
			PrintTitle(sb);
		if (SceneManager.GetSceneByName("Field").isLoaded)
			PrintField(sb);
		GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		sb.AppendLine("selected: " + (selected == null ? "(none)" : Describe(selected)));
		return sb.ToString();
	}

	static void PrintTitle(StringBuilder sb)
	{
		string menu = TitleScene.Config.gameObject.activeInHierarchy ? "options" : TitleScene.PlayMenu.activeInHierarchy ? "play"
			: TitleScene.RootMenu.activeInHierarchy ? "title" : "(none)";
		sb.AppendLine("menu: " + menu + "   " + TitleScene.Version.text);
		if (TitleScene.Config.gameObject.activeInHierarchy)
		{
			foreach (Transform option in TitleScene.Config.transform)
				sb.AppendLine("  " + Describe(option.gameObject));
			return;
		}
		if (!TitleScene.PlayMenu.activeInHierarchy)
			return;
		foreach (CassetteTapes slot in TitleScene.Tapes)
		{
			sb.Append("  " + slot.name + ":");
			if (slot.IsDeleteMenuOpen())
				sb.Append(" [delete this slot? No / Yes]");
			foreach (LoadGameFile file in slot.files)
			{
				if (!file.gameObject.activeSelf)
					continue;
				string area = Text(file, "areaName"), time = Text(file, "playTime"), level = Text(file, "bandLevel");
				string kind = file.transform.Find("AutosaveIcon").gameObject.activeSelf ? "auto" : file.transform.Find("ManualSaveIcon").gameObject.activeSelf ? "manual" : "";
				sb.Append(time == "" ? "  [" + file.name + ": empty (" + area + ")]" : "  [" + file.name + ": " + kind + " " + area + ", " + time + ", " + level + "]");
			}
			sb.AppendLine();
		}
	}

	static void PrintField(StringBuilder sb)
	{
		Core.Party party = CommonObjects.GetParty();
		sb.Append("party:");
		foreach (Core.PartyCharacter ch in party.Chars)
			sb.Append(' ').Append(ch.name);
		sb.AppendLine("  " + party.GetBandLevelString() + "  money " + party.money + "  play time " + CommonObjects.GetGlobal().playTimer.GetPlaytimeString(true));
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null)
			sb.AppendLine("player at " + player.transform.position.x + ", " + player.transform.position.y);
		GameObject prompt = player == null ? null : player.GetComponentInChildren<Field.UsableEvents>(true).selector;
		if (prompt != null && prompt.activeInHierarchy)
			sb.AppendLine("prompt: " + prompt.GetComponentInChildren<TextMeshProUGUI>(true).text);
		PixelCrushers.DialogueSystem.ConversationState state = PixelCrushers.DialogueSystem.DialogueManager.CurrentConversationState;
		if (PixelCrushers.DialogueSystem.DialogueManager.isConversationActive && state != null && state.subtitle.formattedText.text != "")
			sb.AppendLine("says " + state.subtitle.speakerInfo.nameInDatabase + ": " + state.subtitle.formattedText.text);
	}

	static string Text(LoadGameFile file, string field)
	{
		return global::Build.Get<TextMeshProUGUI>(file, field).text;
	}

	// The object's name and its label (a selectable's text; a toggle's or slider's value).
	static string Describe(GameObject go)
	{
		TextMeshProUGUI label = go.transform.Find("Label") == null ? null : go.transform.Find("Label").GetComponent<TextMeshProUGUI>();
		string name = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
		string text = label == null ? name : name + " \"" + label.text + "\"";
		if (go.GetComponent<UnityEngine.UI.Toggle>() != null)
			text += go.GetComponent<UnityEngine.UI.Toggle>().isOn ? " [x]" : " [ ]";
		if (go.GetComponent<UnityEngine.UI.Slider>() != null)
			text += " " + go.GetComponent<UnityEngine.UI.Slider>().value;
		TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
		if (dropdown != null && dropdown.options.Count > 0)
			text += " " + dropdown.options[dropdown.value].text + (dropdown.IsExpanded ? " (open)" : "");
		return text;
	}
}
