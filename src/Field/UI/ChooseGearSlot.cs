
/*
 * Animator state that opens the gear screen on entry. Its exit callback is empty, so leaving this
 * state does not hide the gear screen.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ChooseGearSlot : StateMachineBehaviour
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.gear.Show();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {

        }
    }
}
