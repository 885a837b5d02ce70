// The start: the Dialogue System's standard dialogue UI parts that the scene's dialogue UI holds beside the game's
// subtitle panel: the response menu (a button a response under "ResponseMenu", up/down between them, the first
// selected; a click picks it) and the subtitle panel's continue button (shown and selected while a line waits for it,
// in continue mode Always). It sits on the Dialogue Manager, which hears the conversation's messages.
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public class DialogueResponses : MonoBehaviour
{
	readonly List<Button> buttons = new List<Button>();
	GameObject continueButton;

	void OnConversationResponseMenu(Response[] responses)
	{
		Clear();
		Transform ui = DialogueManager.displaySettings.dialogueUI.transform;
		Transform menu = ui.Find("ResponseMenu") ?? B.Object("ResponseMenu", ui, typeof(RectTransform)).transform;
		menu.gameObject.SetActive(true);
		foreach (Response response in responses)
			buttons.Add(MakeButton("Response" + (buttons.Count + 1), menu, response.formattedText.text, () => Pick(response)));
		B.Chain(false, buttons.ToArray());
		for (int i = 0; i < buttons.Count; i++)
			buttons[i].interactable = responses[i].enabled;
		EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
	}

	void Pick(Response response)
	{
		Clear();
		DialogueManager.ConversationController.SelectResponse(response);
	}

	void OnConversationEnd(Transform actor)
	{
		Clear();
	}

	void Clear()
	{
		foreach (Button b in buttons)
			Destroy(b.gameObject);
		buttons.Clear();
	}

	void Update()
	{
		GameObject ui = DialogueManager.displaySettings.dialogueUI;
		StandardUISubtitlePanel panel = ui == null ? null : ui.GetComponentInChildren<StandardUISubtitlePanel>();
		bool waits = panel != null && DialogueManager.isConversationActive && buttons.Count == 0
			&& DialogueManager.displaySettings.subtitleSettings.continueButton == DisplaySettings.SubtitleSettings.ContinueButtonMode.Always;
		if (waits && continueButton == null)
		{
			continueButton = MakeButton("ContinueButton", panel.transform, "Continue", () => DialogueManager.ConversationController.OnContinue()).gameObject;
			continueButton.SetActive(false);
		}
		if (continueButton == null || waits == continueButton.activeSelf)
			return;
		continueButton.SetActive(waits);
		if (waits)
			EventSystem.current.SetSelectedGameObject(continueButton);
	}

	static Button MakeButton(string name, Transform parent, string label, System.Action click)
	{
		GameObject go = B.Object(name, parent, typeof(RectTransform), typeof(Button));
		B.Child<TextMeshProUGUI>("Label", go.transform).text = label;
		go.transform.Find("Label").gameObject.SetActive(true);
		Button button = go.GetComponent<Button>();
		button.onClick.AddListener(click);
		go.SetActive(true);
		return button;
	}
}
