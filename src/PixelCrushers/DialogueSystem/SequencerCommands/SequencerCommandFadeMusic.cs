using Audio;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Fade up or down a musicplayer's FMOD parameter float value,
    /// or a global float FMOD parameter if the musicplayer's parameter isn't defined.
    /// Usage: FadeMusic(subject, to, fromOptional, durationSeconds, nameOptional, parameterOptional).
    /// Default is 'FadeMusic(Subject, -1, 0, 0.5, none, MusicVolume)'.
    /// </summary>
    public class SequencerCommandFadeMusic : SequencerCommand
    {
        public void Start()
        {
            var subjectTransform = GetSubject(0);
            var to = GetParameterAsFloat(1, -1f);
            var from = GetParameterAsFloat(2, 0f);
            // Parameter 3 is passed as the fade duration and defaults to 0.5 seconds.
            var delaySeconds = GetParameterAsFloat(3, 0.5f);
            var name = GetParameter(4, "none");
            var parameter = GetParameter(5, "MusicVolume");
            // With no subject found, the global FMOD parameter is faded instead. The name
            // parameter is only used when a MusicPlayer subject exists.
            if (subjectTransform == null)
            {
                MusicPlayer.FadeGlobalParameter(parameter, to, from, delaySeconds);
            }
            else
            {
                var musicPlayer = subjectTransform.gameObject.GetComponent<MusicPlayer>();
                musicPlayer.FadeParameter(parameter, to, from, delaySeconds, name);
            }
            Stop();
        }

    }

}
