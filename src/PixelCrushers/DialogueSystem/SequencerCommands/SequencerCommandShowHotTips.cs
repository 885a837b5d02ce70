/*
 * Sequencer command that looks up a database item by key and, during a cutscene skip, hands it to
 * the hot-tips UI's SetVariable; otherwise it shows it as a popup. Either way it finishes in the
 * same frame.
 */
using UnityEngine;
using Global;
using Field.UI;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Shows Hotkey Guidance as Pop-up Notification.
    /// Usage: ShowHotTips(Key)
    /// </summary>
    public class SequencerCommandShowHotTips : SequencerCommand
    {

        // -------------------------------------------------------------------------------------
        // Public
        // -------------------------------------------------------------------------------------

        public void Start()
        {
            var key = GetParameter(0);
            var item = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(key);

            var hotTipsUI = CommonObjects.GetFieldMain().hotTipsUI;

            // While skipping, the item still goes to the hot-tips UI, but through SetVariable
            // instead of ShowPopup.
            if (DialogueLua.GetVariable("Common.SkippingCutscene").AsBool)
            {
                hotTipsUI.SetVariable(item);
            }
            else
            {
                hotTipsUI.ShowPopup(item);
            }

            Stop();
        }
    }
}
