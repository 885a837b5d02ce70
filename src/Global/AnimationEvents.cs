/*
 * Public methods that animation events call by name. They forward to sound playback, dialogue
 * sequences and the active combat scene. PlayBeatFMOD and DamageNumbers return early when no
 * combat scene exists. The other battle methods call into combat directly.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Global
{
    public class AnimationEvents : MonoBehaviour
    {
        /// <summary>
        /// Once Silence is called, PlayFMOD stays muted for the life of this component. Nothing
        /// here clears the flag, and no other method reads it.
        /// </summary>
        private bool silence;
        public void Silence()
        {
            silence = true;
        }

        public void DoNothing()
        {
            //nothing
        }

        public void PlayFMOD(string eventNick)
        {
            if (silence)
                return;
            
            CommonObjects.GetFMODSoundEvents().PlayEvent(eventNick, transform.position);
        }

        public void PlayBeatFMOD()
        {
            if (!CommonObjects.CombatMainExists())
                return;
            CommonObjects.GetCombatMain().PlayBeatFMOD();
        }

#region Battle Stuff
        public void DamageNumbers()
        {
            if (!CommonObjects.CombatMainExists())
                return;
            CommonObjects.GetCombatMain().ApplyAction();
        }
        public void PlayEffectAnim()
        {
            CommonObjects.GetCombatMain().effectAnims.PlayEffectAnimation();
        }

        public void PlaySequence(string seq)
        {
            DialogueManager.PlaySequence(seq, transform);
        }
        public void EnablePerformance()
        {
            CommonObjects.GetCombatMain().perfs.EnablePerformanceNonEvent();
        }
        public void SummonMinions()
        {
            CommonObjects.GetCombatMain().SummonMinionsNonEvent();
        }

        public void SummonMinion(int index)
        {
            CommonObjects.GetCombatMain().SummonMinionNonEvent(index);
        }
#endregion
    }
}
