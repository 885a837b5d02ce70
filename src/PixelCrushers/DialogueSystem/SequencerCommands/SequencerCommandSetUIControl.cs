using UnityEngine;
using Core;
using Rewired;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> 
    /// This command turn rewired Player 0 ' allowInput on or off. 
    /// Usage: SetUIControl(bool) WARNING! this allows control to UI-of-your-choice only, but disables lua command save/load since user cannot navigate the instructor key press prompts
    /// Default is false, so no ui control.
    /// </summary> 
    public class SequencerCommandSetUIControl : SequencerCommand
    {

        public void Start()
        {
            var allowInput = GetParameterAsBool(0);
            // Toggles Rewired player 0 as a whole. With no argument this is false, which blocks
            // that player's input.
            ReInput.players.GetPlayer(0).isPlaying = allowInput;

            Stop();
        }

    }

}
