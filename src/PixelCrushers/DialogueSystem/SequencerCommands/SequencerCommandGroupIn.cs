using UnityEngine;
using PixelCrushers.DialogueSystem;
using Core;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    /// This command orders the groups to move to the player.
    /// Usage: GroupIn(optionalTimeLength).
    /// Default is 'GroupIn(0)'.
    /// </summary>
    public class SequencerCommandGroupIn : SequencerCommand
    {
        float endTime;

        public void Start()
        {
            endTime = GetParameterAsFloat(0) + DialogueTime.time;

            var time = GetParameter(0); //< Get time length in second 

            // Skip cutscene, set time to 0.
            if (DialogueLua.GetVariable("Common.SkippingCutscene").AsBool)
                time = "0";

            // The length reaches GroupIn as the raw parameter string, and skipping a cutscene
            // replaces it with "0".
            CommonObjects.GetFieldPlayer().GroupIn(time);

        }

        /// <summary>
        /// PostGroupIn is called once, on the first frame DialogueTime reaches endTime, just before
        /// the command stops.
        /// </summary>
        public void Update()
        {
            if (DialogueTime.time >= endTime)
            {
                CommonObjects.GetFieldPlayer().PostGroupIn();
                Stop();
            }
        }


    }

}
