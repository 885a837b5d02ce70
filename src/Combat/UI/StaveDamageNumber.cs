/*
 * Damage number variant that picks a random fountain animation before the number is shown.
 */
using UnityEngine;

namespace Combat.UI
{
    public class StaveDamageNumber : DamageNumber
    {
        [SerializeField]
        private int fountainCount;
        [SerializeField]
        private string fountainParamName;
        [SerializeField]
        private Animator damageAnimator;

        protected override void ExtraSetup()
        {
            // Integer Random.Range excludes its max, so the result is 0 to fountainCount - 1; a
            // fountainCount of 0 gives 0.
            var randomIndex = Random.Range(0, fountainCount);
            damageAnimator.SetInteger(fountainParamName, randomIndex);
        }
    }
}
