/*
 * Plays the freebees animation for the given stock cost and finishes when that coroutine ends.
 */
using System.Collections;

namespace Combat
{
    public class FreebeesInterruption : Interruption
    {
        int stockCost;
        SpecialProperties properties;

        public FreebeesInterruption(SpecialProperties props, int cost)
        {
            properties = props;
            stockCost = cost;
        }

        public override IEnumerator WaitForInterruption()
        {
            yield return properties.FreebeesAnimation(stockCost);
        }
    }
}
