/*
 * Sequencer command that takes the Indoors component from the first subject and the IndoorRoom
 * from the second, calls Enter with that room, and finishes in the same frame.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Enter indoors
    /// </summary>
    public class SequencerCommandEnterIndoorRoom : SequencerCommand
    {

        public void Start()
        {
            var fieldRoom = GetSubject(0);
            var indoorRoom = GetSubject(1);

            var indoors = fieldRoom.gameObject.GetComponent<global::Field.Indoors>();
            var room = indoorRoom.gameObject.GetComponent<global::Field.IndoorRoom>();

            indoors.Enter(room);
            Stop();
        }

    }

}
