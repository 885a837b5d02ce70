
/*
 * Animator state that shows the merch screen on entry and calls UpdateRoot on it on every frame
 * that the state stays active.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ChooseMerch : StateMachineBehaviour   
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.merch.Show();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.merch.UpdateRoot();
        }
    }
}
