/*
 * Animator state that shows the hot tips menu on entry and hides it on exit, using the main menu
 * UI reference cached in Awake.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class HotTipsMenu : StateMachineBehaviour   
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.hotTips.ShowMenu();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ui.hotTips.HideMenu();
        }
    }
}
