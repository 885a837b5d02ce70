/*
 * Sets the field's celestial alignment state and finishes at once, without waiting for
 * EndInterruption.
 */
using System.Collections;
using Field;

namespace Combat
{
    public class CelestialInterruption : Interruption
    {
        CelestialAlignment.State state;

        public CelestialInterruption(CelestialAlignment.State st)
        {
            state = st;
        }

        public override IEnumerator WaitForInterruption()
        {
            CommonObjects.GetFieldMain().celestial.SetState(state);
            yield break;
        }
    }
}
