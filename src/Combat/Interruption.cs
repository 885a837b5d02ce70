/*
 * Base for queued combat events: the queue runs WaitForInterruption, and EndInterruption sets a
 * flag that nothing here clears.
 */
using System.Collections;

namespace Combat
{
    public abstract class Interruption
    {
        protected bool interruptionDone;

        public abstract IEnumerator WaitForInterruption();

        public void EndInterruption()
        {
            interruptionDone = true;
        }
    }
}
