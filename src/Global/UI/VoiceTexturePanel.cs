/*
 * Subtitle panel that restyles itself from the speaker's info after the base panel fills in the
 * subtitle. It sets the background and text colors, the typing speed, the voice sound nickname and
 * pitch, and whether the name container shows. It expects a VoiceTexturePanelRefs on the same
 * GameObject.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Global.UI {
    public class VoiceTexturePanel : StandardUISubtitlePanel {
        public override void SetContent(Subtitle subtitle) {
            base.SetContent(subtitle);
            var refs = GetComponent<VoiceTexturePanelRefs>();
            refs.panelFill.color = subtitle.speakerInfo.panelBGColor;
            subtitleText.color = subtitle.speakerInfo.panelTextColor;
            refs.typewriterEffect.charactersPerSecond = subtitle.speakerInfo.charsPerSecond;
            refs.typewriterEffect.FMODNickname = subtitle.speakerInfo.voiceTextureFMODNickname;
            refs.typewriterEffect.voicePitch = subtitle.speakerInfo.voicePitch;
            refs.nameContainer.SetActive(subtitle.speakerInfo.showNameContainer);
        }
    } 
}
