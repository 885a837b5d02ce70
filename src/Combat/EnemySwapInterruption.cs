/*
 * Runs the enemy's SwapTo with the combat swap duration; it finishes when the swap coroutine ends,
 * so no EndInterruption is needed.
 */
using System.Collections;

namespace Combat
{
    public class EnemySwapInterruption : Interruption
    {
        Enemy enemy;
        int newIndex;

        public EnemySwapInterruption(Enemy e, int ni)
        {
            enemy = e;
            newIndex = ni;
        }

        public override IEnumerator WaitForInterruption()
        {
            yield return enemy.SwapTo(newIndex, CommonObjects.GetCombatMain().enemySwapDuration);
        }
    }
}
