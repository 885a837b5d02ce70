// Stands in for TMPro.TMP_Dropdown: options, the chosen value with its change event, and the caption that shows
// it. A submit opens the list (IsExpanded), up/down then move the highlight, a second submit picks it and a
// cancel closes the list, which stays expanded while it fades out (0.15 s). A click opens the list, or with an
// option (its text or index) picks it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		private int chosen;
		private int highlighted;
		private bool open;

		public List<OptionData> options { get; } = new List<OptionData>();
		public TextMeshProUGUI captionText { get; set; }
		public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();
		public bool IsExpanded { get; private set; }

		public int value
		{
			get { return chosen; }
			set { Set(value, true); }
		}

		public void SetValueWithoutNotify(int input)
		{
			Set(input, false);
		}

		public void AddOptions(List<OptionData> newOptions)
		{
			options.AddRange(newOptions);
			ShowValue();
		}

		public void AddOptions(List<string> newOptions)
		{
			foreach (string option in newOptions)
				options.Add(new OptionData(option));
			ShowValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			chosen = 0;
			ShowValue();
		}

		private void Set(int input, bool notify)
		{
			if (input == chosen || options.Count == 0)
				return;
			chosen = Math.Clamp(input, 0, options.Count - 1);
			ShowValue();
			if (notify)
				onValueChanged.Invoke(chosen);
		}

		private void ShowValue()
		{
			if (captionText != null)
				captionText.text = options.Count > 0 ? options[chosen].text : "";
		}

		internal override void Submit()
		{
			if (open)
			{
				value = highlighted;
				Cancel();
			}
			else if (isActiveAndEnabled && interactable)
			{
				open = true;
				IsExpanded = true;
				highlighted = chosen;
			}
		}

		internal override void Cancel()
		{
			if (!open)
				return;
			open = false;
			StartCoroutine(FadeOut());
		}

		private IEnumerator FadeOut()
		{
			yield return new WaitForSecondsRealtime(0.15f);
			if (!open)
				IsExpanded = false;
		}

		internal override void Click(string input)
		{
			int index = input == null ? -1 : options.FindIndex(o => o.text == input);
			if (input == null)
				Submit();
			else if (isActiveAndEnabled && interactable && (index >= 0 || int.TryParse(input, out index)))
			{
				value = index;
				Cancel();
			}
		}

		internal override void Move(EventSystem es, MoveDirection dir)
		{
			if (!open)
				base.Move(es, dir);
			else if (dir == MoveDirection.Up && highlighted > 0)
				highlighted--;
			else if (dir == MoveDirection.Down && highlighted < options.Count - 1)
				highlighted++;
		}
	}
}
