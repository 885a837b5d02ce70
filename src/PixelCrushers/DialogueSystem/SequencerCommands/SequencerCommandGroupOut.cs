using UnityEngine;
using PixelCrushers.DialogueSystem;
using Core;
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Order the groups to move away a little.
    /// Usage: GroupOut(optionalTimeLength, optionalPositionX, optionalPositionY, optionalPositionZ).
    /// Default is 'GroupOut(0, <blank>)'.
    /// </summary>
    public class SequencerCommandGroupOut : SequencerCommand
    {
        float endTime;

        public void Start()
        {
            // Waits a quarter second beyond the requested length, e.g. GroupOut(1) stops 1.25
            // seconds after starting.
            endTime = GetParameterAsFloat(0) + DialogueTime.time + 0.25f;

            var time = GetParameter(0);

            // Get group out positions if user defined
            List<string> groupOutPositions = new List<string>();
            // Three entries are always added, blank when a coordinate is omitted. GroupOut
            // receives them as strings, not numbers.
            groupOutPositions.Add(GetParameter(1));
            groupOutPositions.Add(GetParameter(2));
            groupOutPositions.Add(GetParameter(3));

            if (DialogueLua.GetVariable("Common.SkippingCutscene").AsBool)
                time = "0";
            
            CommonObjects.GetFieldPlayer().GroupOut(groupOutPositions, time);

        }

        public void Update()
        {
            if (DialogueTime.time >= endTime)
                Stop();
        }


    }

}
