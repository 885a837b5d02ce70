/*
 * Sequencer command that plays a named effect animation, passing the subject as parent along with
 * its position, and ends only when that animation's enumerator completes.
 */
using System.Collections;
using Global;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Play effect animation
    /// Usage: PlayEffectAnim(AnimName, Subject)
    /// </summary>
    public class SequencerCommandPlayEffectAnim : SequencerCommand
    {

        // -------------------------------------------------------------------------------------
        // Public
        // -------------------------------------------------------------------------------------


        public void Start()
        {
            var effectAnimName = GetParameter(0);
            var subject = GetSubject(1);
            // The coroutine runs on the global UI object rather than on this command, and Start
            // does not call Stop, so the command stays active until the coroutine reaches Stop.
            CommonObjects.GetGlobalUI().StartCoroutine(PlayEffectAnim(effectAnimName, subject));
        }

        private IEnumerator PlayEffectAnim(string effectAnimName, Transform parent)
        {
            yield return CommonObjects.GetGlobalUI().PlayEffectAnimation(effectAnimName, parent, parent.position);
            Stop();
        }

    }

}
