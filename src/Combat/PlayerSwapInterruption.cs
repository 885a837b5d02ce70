/*
 * Queue entry that, when run, waits for the swapping system to swap characters in the given
 * direction.
 */
namespace Combat
{
    public class PlayerSwapInterruption : Interruption
    {
        private CombatMain main;
        private int direction;


        public PlayerSwapInterruption(int dir)
        {
            main = CommonObjects.GetCombatMain();
            direction = dir;
        }


        public override System.Collections.IEnumerator WaitForInterruption()
        {
            yield return main.swapping.SwapCharacters(direction);
        }

    }
}
