/*
 * Animator state behaviour for confirming a shop purchase: leaving the state hides the shop's
 * confirm container, and OnBack makes the shop UI play the cancel line of the owner's dialogue.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ShopsConfirmMenu : StateMachineBehaviour
    {
        ShopsMenuUI ui;
        
        /// <summary>
        /// Caches the shop menu UI once so that OnStateExit does not repeat the lookup.
        /// </summary>
        void Awake()
        {
            ui = CommonObjects.GetShopsMenuUI();
        }
        public void OnBack()
        {
            CommonObjects.GetShopsMenuUI().LoadShopDialogue(Consts.ShopDialogueEntries.CancelDialogue);
        }
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ui.HideConfirmContainer();
        }
    }
}
