/*
 * While its state is active, polls player 0 on every frame and toggles the performance window's
 * details when FieldAbility is pressed. GetButtonDown fires once per press, not while the button
 * is held.
 */
namespace Field.UI
{
    using Core;
    using Rewired;
    using UnityEngine;

    public class PerformanceDetails : StateMachineBehaviour   
    {
        MainMenuUI ui;
        Player input;
        
        void Awake()
        {
            ui = CommonObjects.GetMainMenuUI();
            input = ReInput.players.GetPlayer(0);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (input.GetButtonDown("FieldAbility"))
            {
                ui.gear.perfWindow.ToggleDetails();
            }
        }
    }
}
