/*
 * Queue entry that passes its targets list to CombatMain.HandlePreDeath and ends without yielding
 * any wait.
 */
namespace Combat
{
    public class PreDeathInterruption : Interruption
    {
        private CombatMain main;


        public System.Collections.Generic.List<WorldCombatant> targets;


        public PreDeathInterruption()
        {
            main = CommonObjects.GetCombatMain();
        }


        public override System.Collections.IEnumerator WaitForInterruption()
        {
            main.HandlePreDeath(targets);
            yield break;
        }

    }
}
