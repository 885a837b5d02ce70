using UnityEngine;
using PixelCrushers.DialogueSystem;
using Core;
using Pixelplacement;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary> /// This command pan a camera to a subject.  
    /// Usage: PanTo(subject, durationLength, zLength, animationCurveName).  
    /// The camera moved is the parent of the "MainCamera" tagged object.
    /// Default durationLength is "0"
    /// Default zLength is "-10". This command will adjust as if the camera is close to the subject.
    /// Default animationCurveName is "easeout".
    /// </summary> 
    public class SequencerCommandPanTo : SequencerCommand
    {
        float endTime;

        public void Start()
        {
            // Smooth follow is turned off before the tween and is not turned back on by this
            // command.
            CommonObjects.EnableSmoothCameraFollow(false);

            // The object moved is the parent of the MainCamera-tagged object, not the camera
            // itself.
            var cameraPosition = GameObject.FindGameObjectWithTag("MainCamera").transform.parent;
            var subject = GetSubject(0);
            var durationLength = GetParameterAsFloat(1);
            var zLength = GetParameterAsFloat(2, -10);
            var curveName = GetParameter(3, "easeout");
            var curve = CommonObjects.GetGlobal().curves.Get(curveName);

            var targetPosition = subject.position;
            // zLength offsets z from the subject, e.g. a subject at z 0 with the default -10 gives
            // a camera z of -10.
            targetPosition.z += zLength;

            Tween.Position(cameraPosition, targetPosition, durationLength, 0f, curve, Tween.LoopType.None, null, null, true);

            // Stops once the tween duration has passed. A duration of 0 stops on the first Update.
            endTime = DialogueTime.time + durationLength;
        }

        void Update()
        {
            if(DialogueTime.time >= endTime)
            {
                Stop();
            }

        }

    }

}
