using UnityEngine;
using Global;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    ///  Show Money UI when Shop UI Starts.
    /// </summary>

    public class SequencerCommandShowMeTheMoney : SequencerCommand
    {

        public void Start()
        {
            // An omitted argument passes false. The command stops without waiting on the display.
            CommonObjects.GetGlobalUI().moneyDisplay.ShowMeTheMoney(GetParameterAsBool(0,false));
            Stop();
        }

    }

}
