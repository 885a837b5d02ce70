/*
 * Queue entry for the player's turn. It is skipped if the whole party is dead or paralyzed;
 * otherwise it signals the turn menu and waits.
 */
namespace Combat
{
    public class PlayerTurnInterruption : Interruption
    {
        private CombatMain main;


        public PlayerTurnInterruption(CombatMain cMain)
        {
            main = cMain;
        }


        public override System.Collections.IEnumerator WaitForInterruption()
        {
            if (main.party.IsAllDeadOrParalyzed())
            {
                yield break;
            }

            CommonObjects.GetFMODSoundEvents().PlayEvent(main.playerTurnFMODNick);

            main.turnMenuAnim.SetBool("ActionBarFull", true);
            // Blocks until interruptionDone is set elsewhere, then pauses for
            // PostPlayerTurnWaitTime.
            yield return new UnityEngine.WaitUntil(() => { return interruptionDone; });
            yield return new UnityEngine.WaitForSeconds(Consts.Combat.PostPlayerTurnWaitTime);
        }

    }
}
