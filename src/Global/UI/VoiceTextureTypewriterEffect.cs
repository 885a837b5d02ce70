/*
 * Typewriter effect that plays a voice sound for each typed character, on top of the base
 * character audio, using a nickname and pitch set per speaker.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace Global.UI
{
    public class VoiceTextureTypewriterEffect : TextMeshProTypewriterEffect
    {
        public string FMODNickname;
        public float voicePitch;

        protected override void PlayCharacterAudio(char typedCharacter)
        {
            base.PlayCharacterAudio(typedCharacter);
            // With a nickname such as Voice, typing 'A' plays Voice-a if that event exists and
            // Voice otherwise. VoicePitch is set globally before each sound plays.
            if (!string.IsNullOrEmpty(FMODNickname))
            {
                var soundEvents = CommonObjects.GetFMODSoundEvents();
                soundEvents.SetGlobalParameter("VoicePitch", voicePitch);
                var letter = char.ToLower(typedCharacter);
                var letterEvent = $"{FMODNickname}-{letter}";
                if (soundEvents.EventExists(letterEvent))
                {
                    soundEvents.PlayEvent(letterEvent, Vector3.zero);
                }
                else
                {
                    soundEvents.PlayEvent(FMODNickname, Vector3.zero);
                }
            }
        }
    }
}
