/*
 * Runs combat death handling for the targets list, which must be set before the interruption runs,
 * then pauses and checks whether combat is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combat
{
    public class DeathInterruption : Interruption
    {
        CombatMain main;
        public List<WorldCombatant> targets; // Dead targets

        public DeathInterruption()
        {
            main = CommonObjects.GetCombatMain();
        }

        public override IEnumerator WaitForInterruption()
        {
            yield return main.HandleDeath(targets);
            yield return new WaitForSeconds(Consts.Combat.PostDeathWaitTime);
            main.CheckDoneStates();
        }
    }
}
