namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Fade in all the sprites in the SpriteGroup attached to the subject.
    /// Usage: FadeInSpriteGroup(Foo, durationSeconds)
    /// Default is 'FadeInSpriteGroup(Subject, 0.5)'.
    /// </summary>
    public class SequencerCommandFadeInSpriteGroup : SequencerCommand
    {
        /// <summary>
        /// Subject 0 must have a Global.SpriteGroup. Duration defaults to 0.5 seconds, and the
        /// command stops as soon as FadeIn is called.
        /// </summary>
        public void Start()
        {
            var spriteGroup = GetSubject(0).gameObject.GetComponent<Global.SpriteGroup>();
            var durationSeconds = GetParameterAsFloat(1, 0.5f);
            spriteGroup.FadeIn(durationSeconds);
            Stop();
        }

    }

}
