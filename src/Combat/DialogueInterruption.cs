/*
 * Waits a short pre-dialogue time, starts the conversation with the given title, then waits until
 * EndInterruption is called.
 */
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Combat
{
    public class DialogueInterruption : Interruption
    {
        string cutsceneName;

        public DialogueInterruption(string cutscene)
        {
            cutsceneName = cutscene;
        }

        public override IEnumerator WaitForInterruption()
        {
            yield return new WaitForSeconds(Consts.Combat.PreDialogueWaitTime);
            DialogueManager.StartConversation(cutsceneName);
            yield return new WaitUntil(() => interruptionDone);
        }
    }
}
