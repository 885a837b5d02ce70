using Audio;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Play, possibly after a fade-in duration, or stop an FMOD 'Music' event in a MusicPlayer subject.
    /// Usage: PlayMusic(subject, nameOrNone, fadeDuration, clipNameOptional).
    /// Default is 'PlayMusic(Subject, none, 0, <blank>)'.
    /// </summary>
    public class SequencerCommandPlayMusic : SequencerCommand
    {
        public void Start()
        {
            // Subject 0 must carry a MusicPlayer.
            var musicPlayer = GetSubject(0).gameObject.GetComponent<MusicPlayer>();
            var name = GetParameter(1);
            var fade = GetParameterAsFloat(2);
            var clipName = GetParameter(3, "");
            // Playback starts first. A fade of 0 or less skips the MusicVolume fade entirely.
            musicPlayer.Play(name, false, clipName);
            if (fade > 0f)
            {
                musicPlayer.FadeParameter("MusicVolume", 0f, 1f, fade, "");
            }
            Stop();
        }
    }
}
