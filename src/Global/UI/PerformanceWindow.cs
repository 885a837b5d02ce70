/*
 * Shows a party character's performance details. The prefix and description come from the
 * character's class item, and the name and effect text come from its PerformanceAction item. The
 * class's PerformanceClassActionLawsuit item is passed to BarEffectWindow, which hides itself when
 * that item is null. Show and ToggleDetails drive animator bools for the unlocked and hidden
 * states.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

namespace Global.UI
{
    public class PerformanceWindow : MonoBehaviour
    {
        [SerializeField] private Animator mainAnimator;
        [SerializeField] private TextMeshProUGUI prefixText, suffixText, descriptionClass, descriptionPerf;

        [SerializeField] private BarEffectWindow effectWindow;

        /// <summary>
        /// Mirrors the animator's Hidden bool, and details start hidden.
        /// </summary>
        private bool detailsHidden = true;
        
        public void Load(Core.PartyCharacter ch)
        {
            Item classItem = ch.GetClass();
            Item actionItem = DialogueManager.MasterDatabase.GetSlot(ch.articyChar, "PerformanceAction");
            Item lawsuit = DialogueManager.MasterDatabase.GetSlot(classItem, "PerformanceClassActionLawsuit");
            
            // Load class name & perf
            prefixText.text = classItem.LookupValue("PerformancePrefix");

            // Load popup text
            suffixText.text = actionItem.LookupValue("DisplayName");

            // Load descriptions
            descriptionClass.text = classItem.LookupValue("PerformanceDescription");
            descriptionPerf.text = actionItem.LookupValue("EffectText");
            
            // Load effect window
            effectWindow.Load(lawsuit);
        }

        public void Show(bool show)
            => mainAnimator.SetBool("Unlocked", show);

        public void ToggleDetails()
        {
            // The field is flipped before it is written to the animator, so the first toggle after
            // a reset shows the details.
            detailsHidden = !detailsHidden;
            mainAnimator.SetBool("Hidden", detailsHidden);
        }

        public void ResetDetails()
            => detailsHidden = true;
    }
}
