namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Fade out and/or hide all the sprites in the SpriteGroup attached to the subject.
    /// Usage: FadeOutSpriteGroup(Foo, durationSeconds, hide)
    /// Default is 'FadeOutSpriteGroup(Foo, 0.5, 0)'.
    /// </summary>
    public class SequencerCommandFadeOutSpriteGroup : SequencerCommand
    {
        public void Start()
        {
            var spriteGroup = GetSubject(0).gameObject.GetComponent<Global.SpriteGroup>();
            var durationSeconds = GetParameterAsFloat(1, 0.5f);
            // The hide flag is read as a float, default 0, and is passed to FadeOut ahead of the
            // duration.
            var hide = GetParameterAsFloat(2, 0f);
            spriteGroup.FadeOut(hide, durationSeconds);
            Stop();
        }

    }

}
