/*
 * Animator state that shows the gear screen's equipment list on entry and hides it on exit, using
 * the main menu UI cached once in Awake.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ChooseGear : StateMachineBehaviour
    {
        MainMenuUI ui;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ui.gear.ShowEquipmentList();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ui.gear.HideEquipmentList();
        }
    }
}
