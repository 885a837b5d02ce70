// The start: what the player sees, in a few lines of text, read from the game's UI objects: the menu shown, the
// selected button, the save slots; the field, combat and the menus (ScreenPrinterField.cs, ScreenPrinterCombat.cs);
// the music playing, and what showed for a moment since the last print (damage numbers, name plates, notices,
// achievements, kept by ScreenWatch).
using System.Collections.Generic;
using System.Text;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TitleScreen;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class ScreenPrinter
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
		Combat.CombatMain combat = Object.FindObjectOfType<Combat.CombatMain>();
		if (combat != null)
		{
			PrintCombat(sb, combat);
			Field.FieldMain field = Object.FindObjectOfType<Field.FieldMain>();
			if (field != null)
				PrintOverFight(sb, field);
		}
		else if (SceneManager.GetSceneByName("Field").isLoaded)
			PrintField(sb);
		ConversationState state = DialogueManager.CurrentConversationState;
		if (DialogueManager.isConversationActive && state != null && state.subtitle.formattedText.text != "")
			sb.AppendLine("says " + state.subtitle.speakerInfo.nameInDatabase + ": " + state.subtitle.formattedText.text);
		GameObject dialogue = DialogueManager.displaySettings.dialogueUI;
		Window(sb, "choices", dialogue == null ? null : dialogue.transform.Find("ResponseMenu"));
		PrintSound(sb);
		ScreenWatch.Flush(sb);
		GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		sb.AppendLine("selected: " + (!Shown(selected) ? "(none)" : Describe(selected)));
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
				string area = Get<TextMeshProUGUI>(file, "areaName").text, time = Get<TextMeshProUGUI>(file, "playTime").text, level = Get<TextMeshProUGUI>(file, "bandLevel").text;
				string kind = file.transform.Find("AutosaveIcon").gameObject.activeSelf ? "auto" : file.transform.Find("ManualSaveIcon").gameObject.activeSelf ? "manual" : "";
				sb.Append(time == "" ? "  [" + file.name + ": empty (" + area + ")]" : "  [" + file.name + ": " + kind + " " + area + ", " + time + ", " + level + "]");
			}
			sb.AppendLine();
		}
	}

	// The FMOD instances started and not stopped (paused ones marked), and the store's achievements as they unlock.
	static void PrintSound(StringBuilder sb)
	{
		List<string> playing = new List<string>();
		foreach (FMODUnity.RuntimeManager.InstanceRecord r in FMODUnity.RuntimeManager.Instances)
			if (r.State != FMOD.Studio.PLAYBACK_STATE.STOPPED && !r.Released)
				playing.Add(r.Path.Replace("event:/", "") + (r.Paused ? " (paused)" : ""));
		if (playing.Count > 0)
			sb.AppendLine("music: " + string.Join(", ", playing));
		foreach (string a in Galaxy.Api.GalaxyInstance.Achievements)
			if (ScreenWatch.Achievements.Add(a))
				sb.AppendLine("achievement unlocked: " + a);
	}

	// A private field of the game's component (an inspector reference), or null where the object lacks it.
	internal static T Get<T>(Component c, string field) where T : class
	{
		if (c == null)
			return null;
		for (System.Type t = c.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null)
				return f.GetValue(c) as T;
		}
		return null;
	}

	static bool Shown(Component c)
	{
		return c != null && c.gameObject.activeInHierarchy;
	}

	static bool Shown(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// A window, if it shows: its texts (by object name) after the title, then each selectable under it (button,
	// toggle, slider, dropdown) on a line of its own with its texts, "> " marking the selected one.
	// With ui, also the objects that ui's inspector fields point at outside the window (the scene keeps them inside).
	static void Window(StringBuilder sb, string title, Object window, Component ui = null)
	{
		GameObject root = window is Component w && w != null ? w.gameObject : window as GameObject;
		if (!Shown(root))
			return;
		List<string> texts = new List<string>(), rows = new List<string>();
		Walk(root.transform, texts, rows, true, true);
		List<Transform> walked = new List<Transform> { root.transform };
		for (System.Type t = ui == null ? typeof(MonoBehaviour) : ui.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			{
				object value = f.GetValue(ui);
				Transform part = value is GameObject go ? go.transform : value is Component c && c != null ? c.transform : null;
				if (part == null || part == ui.transform || !part.gameObject.activeInHierarchy || walked.Exists(w => Under(part, w) || Under(w, part)))
					continue;
				walked.Add(part);
				Walk(part, texts, rows, false, true);
			}
		if (texts.Count + rows.Count == 0)
			return;
		sb.AppendLine(title + ":" + (texts.Count > 0 ? " " + string.Join("  ", texts) : ""));
		foreach (string row in rows)
			sb.AppendLine("  " + row);
	}

	static bool Under(Transform t, Transform parent)
	{
		for (; t != null; t = t.parent)
			if (t == parent)
				return true;
		return false;
	}

	// The texts under t (active objects only); below the top, a selectable goes to rows as one line, and so does a
	// panel of the game's (an item window, a stats window, a character panel) with more than one text.
	static void Walk(Transform t, List<string> texts, List<string> rows, bool top, bool named)
	{
		if (!t.gameObject.activeSelf || t.GetComponent<Field.UI.GigNotification>() != null)
			return;
		if (!top && t.GetComponent<Selectable>() != null)
		{
			rows.Add(Row(t.gameObject));
			return;
		}
		MonoBehaviour panel = t.GetComponent<MonoBehaviour>();
		if (!top && texts != rows && panel != null && panel.GetType().Assembly == typeof(CommonObjects).Assembly && !(panel is LiveNumberBar))
		{
			List<string> own = new List<string>();
			Walk(t, own, rows, true, named);
			if (own.Count > 1)
				rows.Add(t.name + ": " + string.Join("  ", own));
			else
				texts.AddRange(own);
			return;
		}
		LiveNumberBar bar = t.GetComponent<LiveNumberBar>();
		TextMeshProUGUI text = bar != null ? Get<TextMeshProUGUI>(bar, "numText") : t.GetComponent<TextMeshProUGUI>();
		if (text != null && !string.IsNullOrEmpty(text.text))
		{
			string shown = string.Join(" ", text.text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
			texts.Add(named || bar != null ? t.name + " " + shown : shown);
		}
		if (bar != null)
			return;
		if (t.GetComponent<Field.UI.StatDisplay>() != null)
		{
			foreach (Field.UI.StatDisplay d in t.GetComponents<Field.UI.StatDisplay>())
				texts.Add(Get<string>(d, "statName") + " " + Get<TextMeshProUGUI>(d, "valueText").text
					+ (Shown(Get<GameObject>(d, "arrowUp")) ? " (up)" : Shown(Get<GameObject>(d, "arrowDown")) ? " (down)" : ""));
			return;
		}
		foreach (Transform child in t)
			Walk(child, texts, rows, false, named);
	}

	// A selectable's line: its texts (or its name if it has none), its value, and its state.
	static string Row(GameObject go)
	{
		List<string> texts = new List<string>();
		Walk(go.transform, texts, texts, true, false);
		string name = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
		string row = (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go ? "> " : "")
			+ (texts.Count > 0 && go.GetComponent<TMP_Dropdown>() == null && go.GetComponent<Slider>() == null ? string.Join("  ", texts) : name) + Value(go);
		Combat.UI.TurnMenuItem item = go.GetComponent<Combat.UI.TurnMenuItem>();
		if (item != null && Get<TextMeshProUGUI>(item, "title").color.r < 1f)
			row += " (inactive)";
		if (go.GetComponent<Selectable>() != null && !go.GetComponent<Selectable>().interactable)
			row += " (off)";
		return row;
	}

	// A toggle's, slider's or dropdown's value.
	static string Value(GameObject go)
	{
		string text = "";
		if (go.GetComponent<Toggle>() != null)
			text += go.GetComponent<Toggle>().isOn ? " [x]" : " [ ]";
		if (go.GetComponent<Slider>() != null)
			text += " " + go.GetComponent<Slider>().value;
		TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
		if (dropdown != null && dropdown.options.Count > 0)
			text += " " + dropdown.options[dropdown.value].text + (dropdown.IsExpanded ? " (open)" : "");
		return text;
	}

	// The object's name and its label (a selectable's text; a toggle's or slider's value).
	static string Describe(GameObject go)
	{
		TextMeshProUGUI label = go.transform.Find("Label") == null ? null : go.transform.Find("Label").GetComponent<TextMeshProUGUI>();
		string name = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
		return (label == null ? name : name + " \"" + label.text + "\"") + Value(go);
	}
}

// What shows only for a moment between two prints (the damage numbers, the enemy's action name plate, the save and
// gig notices, the skip and exit prompts, the ability's cooldown), noted as each appears; an object of the start's
// own, kept across scene loads.
public class ScreenWatch : MonoBehaviour
{
	public static readonly HashSet<string> Achievements = new HashSet<string>();
	static ScreenWatch watch;
	static readonly List<string> seen = new List<string>();
	readonly HashSet<Object> noted = new HashSet<Object>();
	readonly Dictionary<string, string> showing = new Dictionary<string, string>();

	public static void Flush(System.Text.StringBuilder sb)
	{
		if (watch == null)
		{
			GameObject go = new GameObject("ScreenWatch");
			DontDestroyOnLoad(go);
			watch = go.AddComponent<ScreenWatch>();
		}
		foreach (string line in seen)
			sb.AppendLine(line);
		seen.Clear();
	}

	void LateUpdate()
	{
		foreach (Combat.UI.DamageNumber number in FindObjectsOfType<Combat.UI.DamageNumber>())
		{
			TextMeshProUGUI text = number.GetComponentInChildren<TextMeshProUGUI>();
			if (number.gameObject.activeInHierarchy && text != null && text.text != "" && noted.Add(number))
				seen.Add(Kind(number, text.color) + " " + text.text
					+ (ScreenShown(number, "weakObject") ? " (weak)" : ScreenShown(number, "guardObject") ? " (guard)" : ""));
		}
		noted.RemoveWhere(o => o == null);
		Combat.CombatMain main = FindObjectOfType<Combat.CombatMain>();
		if (main != null && main.ui != null)
			Note("action: ", main.ui.namePlateContainer, main.ui.namePlateText);
		if (main != null)
			Note("exit to title: keep holding MainMenu", ScreenPrinter.Get<Animator>(ScreenPrinter.Get<Combat.ExitToTitle>(main, "exitToTitle"), "exitContainer"), null);
		Field.UI.FieldAbilitiesUI ability = FindObjectOfType<Field.UI.FieldAbilitiesUI>();
		if (ability != null)
			Note("ability cooling down", ScreenPrinter.Get<GameObject>(ability, "parentObject"), null);
		Field.UI.SkipButton skip = FindObjectOfType<Field.UI.SkipButton>();
		if (skip != null)
		{
			Note("skip: hold Skip to skip", ScreenPrinter.Get<Animator>(skip, "skipContainer"), null);
			Note("skip: can't skip this", ScreenPrinter.Get<Animator>(skip, "cantSkipContainer"), null);
		}
		Global.GlobalMain global = FindObjectOfType<Global.GlobalMain>();
		if (global != null && global.saveMessage != null)
		{
			Note("saved (autosave)", ScreenPrinter.Get<GameObject>(global.saveMessage, "autosaveMessageObject"), null);
			Note("saved", ScreenPrinter.Get<GameObject>(global.saveMessage, "manualSaveMessageObject"), null);
		}
		Field.UI.GigNotification gig = FindObjectOfType<Field.UI.GigNotification>();
		if (gig != null)
			Note("gig: ", gig.gameObject, ScreenPrinter.Get<TextMeshProUGUI>(gig, "gigTitle"));
	}

	// Notes a notice once each time it comes up (or its text changes).
	void Note(string what, Component shown, TextMeshProUGUI text)
	{
		Note(what, shown == null ? null : shown.gameObject, text);
	}

	void Note(string what, GameObject shown, TextMeshProUGUI text)
	{
		string now = shown != null && shown.activeInHierarchy && (text == null || text.text != "") ? what + (text == null ? "" : text.text) : null;
		string was;
		showing.TryGetValue(what, out was);
		if (now != null && now != was && !seen.Contains(now))
			seen.Add(now);
		showing[what] = now;
	}

	// Damage or heal, to life or hype: the pair whose colour the number is drawn in.
	static string Kind(Combat.UI.DamageNumber number, Color color)
	{
		DamageHealing2DDictionary colors = ScreenPrinter.Get<DamageHealing2DDictionary>(number, "colors");
		if (colors != null)
			foreach (var dh in colors)
				foreach (var app in dh.Value)
					if (app.Value == color)
						return (dh.Key == ArticyEnums.DamageHealing.Healing ? "heal" : "damage") + (app.Key == ArticyEnums.FormulaApplication.Hype ? " hype" : "");
		return "damage";
	}

	static bool ScreenShown(Component c, string field)
	{
		GameObject go = ScreenPrinter.Get<GameObject>(c, field);
		return go != null && go.activeInHierarchy;
	}
}
