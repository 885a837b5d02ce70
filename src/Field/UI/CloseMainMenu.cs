/*
 * Animator state whose entry calls Exit on the main menu UI, so reaching this state closes the
 * menu.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class CloseMainMenu : StateMachineBehaviour   
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.Exit();
        }
    }
}
