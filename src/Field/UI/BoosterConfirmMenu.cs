
/*
 * Animator state behaviour for confirming a booster purchase: leaving the state hides the booster
 * UI's confirm container, and OnBack makes the booster UI play the cancel line of the shop
 * dialogue.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class BoosterConfirmMenu : StateMachineBehaviour
    {
        BoosterUI ui;
        
        /// <summary>
        /// Caches the field's booster UI once so that OnStateExit does not repeat the lookup.
        /// </summary>
        void Awake()
        {
            ui = CommonObjects.GetFieldMain().boosterUI;
        }
        
        public void OnBack()
        {
            CommonObjects.GetFieldMain().boosterUI.LoadShopDialogue(Consts.ShopDialogueEntries.CancelDialogue);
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
