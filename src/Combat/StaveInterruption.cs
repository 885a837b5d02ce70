/*
 * Queue entry that applies staveAction to each listed stave in turn, waiting for each placement to
 * finish, and then pauses for PostStaveActionWaitTime.
 */
namespace Combat 
{
    public class StaveInterruption : Interruption
    {
        public PixelCrushers.DialogueSystem.Item staveAction;
        public System.Collections.Generic.List<Stave> staves;
        public bool ignoreOverridable;
        public int targetCount;
        public WorldCombatant performer;


        /// <summary>
        /// The argument sets only ignoreOverridable; targetCount and the other fields are assigned
        /// by the caller.
        /// </summary>
        public StaveInterruption(bool ignore)
        {
            ignoreOverridable = ignore;
        }


        public override System.Collections.IEnumerator WaitForInterruption()
        {
            for (int staveIndex = 0; staveIndex < staves.Count; staveIndex++)
            {
                yield return staves[staveIndex].PlaceStave(this);
            }

            yield return new UnityEngine.WaitForSeconds(Consts.Combat.PostStaveActionWaitTime);
        }

    }
}
