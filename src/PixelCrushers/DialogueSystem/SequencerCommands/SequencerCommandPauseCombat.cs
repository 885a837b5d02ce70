/*
 * Sequencer command that calls PauseCombat on the combat main object obtained from CommonObjects
 * and finishes in the same frame.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Pause current combat
    /// Usage: PauseCombat()
    /// </summary>
    public class SequencerCommandPauseCombat : SequencerCommand
    {

        public void Start()
        {
            CommonObjects.GetCombatMain().PauseCombat();
            Stop();
        }

    }

}
