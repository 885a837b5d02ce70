using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Show and initiate Shop UI, typically by interaction with shopkeeper
    /// Usage: ShowShop(shopName)
    /// </summary>
    public class SequencerCommandShowShop : SequencerCommand
    {

        public void Start()
        {
            var shoppingMall = DialogueManager.MasterDatabase.GetItem(GetParameter(0));
            // The shop is an item record looked up by name. The menu opens and the command stops
            // at once.
            CommonObjects.GetShopsMenuUI().Show(shoppingMall);
            Stop();
        }

    }

}
