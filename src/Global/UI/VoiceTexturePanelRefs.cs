/*
 * Inspector references that a VoiceTexturePanel looks up on its own GameObject, used to restyle
 * the background fill, the typewriter effect and the name container for each speaker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Global.UI {
    public class VoiceTexturePanelRefs : MonoBehaviour {
        [Tooltip("Image component for panel's background fill.")]
        public Image panelFill;
        [Tooltip("Typewriter effect component for the subtitle text.")]
        public VoiceTextureTypewriterEffect typewriterEffect;
        [Tooltip("The parent object that houses the name container for the panel.")]
        public GameObject nameContainer;
    }
}
