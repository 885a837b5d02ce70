using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command will trigger the popup notification of an achievement to show.
    /// Usage: PopAchievement(cindyLoyalty)
    /// </summary> 
    public class SequencerCommandPopAchievement : SequencerCommand
    {

        public void Start()
        {
            // The achievement key is passed as given to whichever gamestore is active.
            CommonObjects.GetGlobal().gamestoreManager.ActiveGamestore.PopAchievement(GetParameter(0));
            Stop();
        }

    }

}
