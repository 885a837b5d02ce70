using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// This command will set Last conversation played ID to articy ID as uint
    /// Usage: SetLastConversationId(articyIDAsUint)
    /// </summary>
    public class SequencerCommandSetLastConversationID : SequencerCommand
    {

        public void Start()
        {
            var articyIDAsUint = GetParameter(0);
            // The ID is passed on as the raw parameter string, without parsing here.
            DialogueManager.instance.SetLastConversationByArticyID(articyIDAsUint);
            Stop();
        }

    }

}
