
/*
 * While its Animator state is active, polls player 0 on every frame and steps the gear screen's
 * character selector one place left or right when a swap button is pressed.
 */
namespace Field.UI
{
    using Core;
    using Rewired;
    using UnityEngine;

    public class CharacterSwap : StateMachineBehaviour   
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
            // The else-if means that a frame in which both buttons are pressed swaps only left, by
            // -1.
            if (input.GetButtonDown("SwapLeft"))
            {
                ui.gear.charSelector.Swap(-1);
            }
            else if (input.GetButtonDown("SwapRight"))
            {
                ui.gear.charSelector.Swap(1);
            }
        }
    }
}
