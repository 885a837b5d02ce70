/*
 * Animator state for picking a character on the merch screen: entering it starts character choice,
 * and leaving it deselects every merch panel.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ChooseCharacter: StateMachineBehaviour
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Clears any MerchRoot trigger still set, because an unconsumed trigger could
            // immediately fire a transition out of this state.
            animator.ResetTrigger("MerchRoot");
            ui.merch.ChooseCharacter();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.merch.DeselectAllPanels();
        }
    }
}
