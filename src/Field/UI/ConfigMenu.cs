/*
 * Animator state that shows the config menu while active and hides it on exit, using the main menu
 * UI cached in Awake.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ConfigMenu : StateMachineBehaviour 
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.configMenu.Show();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ui.configMenu.Hide();
            
            // Checks which state this layer reports as this one exits: if it is Rebinding, the
            // config menu keeps its cursor memory; any other state resets it.
            if (!animator.GetCurrentAnimatorStateInfo(layerIndex).IsName("Rebinding"))
            {
                ui.configMenu.ResetCursorMemory();
            }
        }
    }
}
