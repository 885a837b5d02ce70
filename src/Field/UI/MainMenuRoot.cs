/*
 * Root Animator state of the main menu: entering it shows the menu, and leaving it hides the menu
 * one frame later unless the next state is QuitMenu.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class MainMenuRoot : StateMachineBehaviour
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.Show();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            // Layer 0 is checked whatever layer this runs on. If that layer is in QuitMenu, the
            // menu stays visible.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("QuitMenu"))
            {
                ui.HideAfterOneFrame();
            }
        }
    }
}
