// Stand-in for the Dialogue System's standard UI parts that src names (PixelCrushers.DialogueSystem:
// StandardUISubtitlePanel, TextMeshProTypewriterEffect): they keep the text and draw nothing.
using TMPro;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public class StandardUISubtitlePanel : MonoBehaviour
	{
		public TextMeshProUGUI subtitleText;

		public virtual void SetContent(Subtitle subtitle)
		{
			var text = subtitle.formattedText.text;
			if (subtitleText == null) return;
			var typewriter = subtitleText.GetComponent<TextMeshProTypewriterEffect>();
			if (typewriter != null) typewriter.PlayText(text);
			else subtitleText.text = text;
		}
	}

	// Types the text's characters over time, one character sound each.
	public class TextMeshProTypewriterEffect : MonoBehaviour
	{
		public float charactersPerSecond = 50;
		string typing = "";
		float typed;

		public void PlayText(string text)
		{
			typing = text ?? "";
			typed = 0;
			var textField = GetComponent<TextMeshProUGUI>();
			if (textField != null) textField.text = typing;
		}

		protected virtual void PlayCharacterAudio(char typedCharacter)
		{
		}

		void Update()
		{
			if (typed >= typing.Length) return;
			int before = (int)typed;
			typed = charactersPerSecond <= 0 ? typing.Length : System.Math.Min(typing.Length, typed + charactersPerSecond * Time.unscaledDeltaTime);
			for (int i = before; i < (int)typed; i++)
			{
				PlayCharacterAudio(typing[i]);
			}
		}
	}
}
