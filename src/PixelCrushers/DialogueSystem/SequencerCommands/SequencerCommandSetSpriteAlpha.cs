/*
 * Sequencer command that sets the alpha of the subject's Renderer through SpriteGroup.SetAlpha,
 * using 0 when no alpha is given, then finishes.
 */
using Global;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Sets alpha of a single sprite renderer.
    /// </summary>
    public class SequencerCommandSetSpriteAlpha : SequencerCommand
    {

        public void Start()
        {
            var renderer = GetSubject(0).gameObject.GetComponent<UnityEngine.Renderer>();
            var alpha = GetParameterAsFloat(1, 0);
            SpriteGroup.SetAlpha(renderer, alpha);
            Stop();
        }

    }

}
