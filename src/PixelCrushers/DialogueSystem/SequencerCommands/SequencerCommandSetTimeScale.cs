using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command sets the time scale. 
    /// Usage: SetTimeScale(value) 
    /// value can be between 0 to float.MaxValue 
    /// ( 0 is pausing, 0 to 1 is slow down, 1 means normal, more than 1 is speed up )
    /// Default is 0 for pausing the time.
    /// </summary> 
    public class SequencerCommandSetTimeScale : SequencerCommand
    {

        public void Start()
        {
            // Sets Unity's global time scale, which stays in effect after the command stops.
            // SetTimeScale(1) restores normal speed.
            Time.timeScale = GetParameterAsFloat(0, 0f);
            Stop();
        }

    }

}
