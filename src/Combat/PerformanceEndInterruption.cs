/*
 * Queue entry that, when run, waits for Performances.EndPerformance to finish tearing down the
 * current performance.
 */
namespace Combat
{
    public class PerformanceEndInterruption : Interruption
    {
        private Performances perfs;

        public PerformanceEndInterruption()
        {
            perfs = CommonObjects.GetCombatMain().perfs;
        }


        public override System.Collections.IEnumerator WaitForInterruption()
        {
            yield return perfs.EndPerformance();
        }

    }
}
