using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Initiate Treasure UI on the field, the UI will appear and player can use Confirm button to close the UI.
    /// Usage: ShowTreasure(treasureName)
    /// </summary>
    public class SequencerCommandShowTreasure : SequencerCommand
    {

        public void Start()
        {
            // The treasure is looked up by item name.
            var treasure = DialogueManager.MasterDatabase.GetItem(GetParameter(0));
            
            var treasureUI = CommonObjects.GetTreasureUI();

            // Skipping a cutscene grants the treasure directly through ObtainTreasure instead of
            // opening the UI that waits for Confirm.
            if (DialogueLua.GetVariable("Common.SkippingCutscene").AsBool)
            {
                treasureUI.ObtainTreasure(treasure);
            }
            else
            {
                treasureUI.Show(treasure);
            }

            Stop();
        }
    }

}
