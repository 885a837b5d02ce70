using UnityEngine;
using Global;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    /// Replace item in the inventory with another if it's available, do nothing if item not available or new item is already available
    /// Usage: ReplaceItem(itemToReplace, newItem)
    /// </summary>
    public class SequencerCommandReplaceItem : SequencerCommand
    {

        public void Start()
        {
            var toReplace = GetParameter(0);
            var newItem = GetParameter(1);
            DialogueManager.MasterDatabase.GetItem(toReplace);
            // Both names go straight to the inventory's ReplaceItem, and the command stops in the
            // same frame.
            CommonObjects.GetInventory().ReplaceItem(toReplace, newItem);
            Stop();
        }

    }
}
