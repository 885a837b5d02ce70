/*
 * Animator state that shows the main menu's gigs screen on entry and hides it on exit, using the
 * UI reference cached in Awake.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class GigsMenu : StateMachineBehaviour   
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.gigs.Show();
        }
        
        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ui.gigs.Hide();
        }
    }
}
