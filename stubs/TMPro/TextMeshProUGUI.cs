// Stands in for TMPro.TextMeshProUGUI: a UI text that keeps its text and colour and draws nothing.
using System.Text;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text { get; set; } = "";

		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		public void SetText(StringBuilder sourceText)
		{
			text = sourceText.ToString();
		}
	}
}
