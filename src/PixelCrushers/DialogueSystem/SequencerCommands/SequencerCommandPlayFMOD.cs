using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command will play FMOD 2d sound
    /// Usage: PlayFMOD(name, subject = camera) 
    /// Default is name only, subject is optional
    /// </summary> 
    public class SequencerCommandPlayFMOD : SequencerCommand
    {
        public void Start()
        {
            var name = GetParameter(0);
            // Without subject 1, the sound plays at the main camera's position. The event is fired
            // and the command stops at once.
            var subject = GetSubject(1, CommonObjects.GetMainCamera().transform);

            CommonObjects.GetFMODSoundEvents().PlayEvent(name, subject.position);

            Stop();
        }
    }
}
