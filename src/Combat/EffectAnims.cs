/*
 * Plays effect animations for the action in main.performingAction and for drops at one combatant.
 * ShowEffectAnim takes its position from the first target, plays the named effect if there is one,
 * and then ends the current interruption. This lets an ActionInterruption that has no character
 * animation finish.
 */
using System.Collections;
using UnityEngine;
using ArticyEnums;

namespace Combat
{
    public class EffectAnims : MonoBehaviour
    {
        [SerializeField]
        private CombatMain main;
        [SerializeField]
        private Transform allPosition, partyPosition;
        public Transform dynamicEffectAnimRoot;

        public void PlayEffectAnimation()
        {
            StartCoroutine(ShowEffectAnim());
        }

        /// <summary>
        /// Self and single targeting use the target's position plus its offset. Party and All
        /// targeting use a fixed point: allPosition for an enemy-team target and partyPosition
        /// otherwise.
        /// </summary>
        Vector3 EffectAnimationPos(UsageTargeting targeting, WorldCombatant target)
        {
            Vector3 pos = target.transform.position + target.effectAnimationOffset;
            if (targeting == UsageTargeting.Party || targeting == UsageTargeting.All)
            {
                if (target.team == TeamLuke.Enemy)
                    pos = allPosition.position;
                else
                    pos = partyPosition.position;
            }
            return pos;
        }

        IEnumerator ShowEffectAnim()
        {
            var action = main.performingAction.action;
            string effectAnimName = action.LookupValue("EffectAnimName");
            UsageTargeting targeting = action.GetUsageTargeting();
            // Expects targeting to return at least one target; only the first one sets the
            // position.
            WorldCombatant target = main.targeting.GetTargets(main.performingAction)[0];
            Vector3 pos = EffectAnimationPos(targeting, target);

            if (!string.IsNullOrEmpty(effectAnimName))
            {
                yield return CommonObjects.GetGlobalUI().
                    PlayEffectAnimation(effectAnimName, dynamicEffectAnimRoot, pos);
            }

            // Runs even when there is no effect name, so the waiting action is always released.
            main.interruptionQueue.EndCurrentInterruption();
        }

        public IEnumerator WaitForDrop(WorldCombatant target, string effectAnimName)
        {
            Vector3 pos = EffectAnimationPos(UsageTargeting.Self, target);
            yield return CommonObjects.GetGlobalUI().
                PlayEffectAnimation(effectAnimName, dynamicEffectAnimRoot, pos);
        }
    }
}
