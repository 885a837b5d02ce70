using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary> 
    /// This command will play camera shake. 
    /// Usage: ShakeCamera(durationLength, amountLength, decayLength). 
    /// durationLength can be a number, or negative for infinite; amountLength can be number only, decayLength can be number only. 
    /// Example: ShakeCamera(0.5, 0.3, 0.08) or ShakeCamera(-1, 0.3, 0.08)
    /// Infinite means keep shaking until you disable it with ShakeCamera(0, 0, 0). 
    /// Default is duration=0, amount=0, decay=0 meaning no camera shake.
    /// </summary> 
    public class SequencerCommandShakeCamera : SequencerCommand
    {

        public void Start()
        {
            var cameraObject = GameObject.FindWithTag("MainCamera");
            var cameraComponent = cameraObject.GetComponent<CameraShake>();

            // Set duration or inifinite
            var durationStr = GetParameterAsFloat(0);
            // A negative duration means shaking until disabled, and the stored duration then
            // becomes 0 instead of the negative value.
            cameraComponent.infiniteDuration = durationStr < 0 ? true : false; //< shake until we say stop
            cameraComponent.duration = durationStr;

            if(cameraComponent.infiniteDuration)
                cameraComponent.duration = 0;

            cameraComponent.amount = GetParameterAsFloat(1);
            cameraComponent.decay = GetParameterAsFloat(2);

            // A zero duration disables the component, which is how ShakeCamera(0, 0, 0) ends an
            // infinite shake.
            cameraComponent.enabled = durationStr != 0 ? true : false; //< if 0 then disable the shaking

            // Position is reset on every call, including the one that stops shaking.
            cameraComponent.ResetPosition();

            Stop();
        }

    }

}
