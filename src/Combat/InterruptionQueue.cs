/*
 * Runs queued interruptions one at a time on a coroutine started in Start, which also creates the
 * queue, so nothing can be queued before Start. Each interruption pauses combat and runs its
 * WaitForInterruption to the end. Then all stats are recomputed and combat returns to ACTIVE. The
 * loop stops once the combat state is DONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combat
{
    [RequireComponent(typeof(CombatMain))]
    public class InterruptionQueue : MonoBehaviour
    {
        LinkedList<Interruption> interruptQueue;
        Interruption currentInterruption;
        CombatMain main;

        void Start()
        {
            interruptQueue = new LinkedList<Interruption>();
            main = GetComponent<CombatMain>();
            StartCoroutine(CheckInterruptionQueue());
        }

        private IEnumerator CheckInterruptionQueue()
        {
            while (main.state != State.DONE)
            {
                while (interruptQueue.Count > 0 && main.state != State.DONE)
                {
                    main.SetState(State.PAUSED);
                    currentInterruption = interruptQueue.First.Value;
                    interruptQueue.RemoveFirst();
                    yield return currentInterruption.WaitForInterruption();
                    main.RecomputeAllStats();
                    main.SetState(State.ACTIVE);
                }
                yield return null;
            }
        }

        public bool IsEmpty()
        {
            return interruptQueue.Count <= 0;
        }

        public void QueueInterruption(Interruption interrupt)
        {
            interruptQueue.AddLast(interrupt);
        }

        /// <summary>
        /// Goes to the front so it runs next, after the current interruption finishes; it does not
        /// pre-empt the one that is running.
        /// </summary>
        public void QueueImmediateInterruption(Interruption interrupt)
        {
            interruptQueue.AddFirst(interrupt);
        }

        /// <summary>
        /// Matches are gathered first and removed afterward, because removing from a LinkedList
        /// during foreach throws.
        /// </summary>
        public void ClearInterruptionsOfType<T>()
        {
            var markForRemove = new List<Interruption>();

            foreach (var interrupt in interruptQueue)
                if (interrupt is T)
                    markForRemove.Add(interrupt);

            foreach (var interrupt in markForRemove)
            {
                interruptQueue.Remove(interrupt);
            }
        }

        /// <summary>
        /// currentInterruption is never cleared, so between interruptions this marks the last one
        /// that ran.
        /// </summary>
        public void EndCurrentInterruption()
        {
            if (currentInterruption != null)
                currentInterruption.EndInterruption();
        }
    }
}
