/*
 * Sequencer command that makes the smooth 2D camera follow the subject given as its first
 * parameter, uses the second parameter to choose smooth following, and stops at once.
 */
using Field;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandCameraFollow : SequencerCommand
    {
        public void Start()
        {
            SmoothCameraFollow2D camera = CommonObjects.GetSmoothFollow2D();
            Transform subject = GetSubject(0);
            bool smoothCam = GetParameterAsBool(1);
            
            camera.Follow(subject, smoothCam);
            Stop();
        }
    }
}
