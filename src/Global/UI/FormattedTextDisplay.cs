using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

namespace Global.UI {
    /// <summary>
    /// Displays text after parsing its formatting codes through the dialogue system.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class FormattedTextDisplay : MonoBehaviour {
        public string formattedText;

        // If true, the text is parsed again every frame.
        [SerializeField]
        private bool autoRefresh = false;

        /// <summary>
        /// UnityEvent run when the GameObject component becomes enabled and active. 
        /// Refreshes the displayed text.
        /// </summary>
        private void OnEnable () {
            RefreshText ();
        }
        /// <summary>
        /// Calls the <c>UpdateText</c> method to update the value of the text in the <c>text</c> component.
        /// </summary>
        public void RefreshText () {
            UpdateText (formattedText);
        }
        /// <summary>
        /// The raw text is kept so RefreshText can parse it again and pick up changed dialogue
        /// variables.
        /// </summary>
        public void UpdateText (string text) {
            formattedText = text;
            // RequireComponent ensures the TextMeshProUGUI is present.
            GetComponent<TextMeshProUGUI>().text = FormattedText.ParseCode (text);

        }

        void Update () {
            // When enabled, this parses the text and fetches the component every frame.
            if (autoRefresh) RefreshText ();
        }
    }
}
