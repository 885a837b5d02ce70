/*
 * A state machine behaviour that, while its animator state is active, watches player 0's Cancel
 * button. On a press, it plays the back sound, sets the animator's BackButton trigger and invokes
 * onBack, unless a TMP dropdown is open. The dropdowns are collected once in Awake, including
 * inactive ones, so dropdowns created later are not checked.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Global.UI
{
    public class BackButton : StateMachineBehaviour
    {
        private Player input;
        [SerializeField] private UnityEvent onBack;

        private void Awake()
        {
            input = ReInput.players.GetPlayer(0);
            allDropdowns = FindObjectsOfType<TMP_Dropdown>(true);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // While any dropdown is expanded, Cancel is left to that dropdown and does not also
            // step back out of the menu.
            if (input.isPlaying && input.GetButtonDown("Cancel") && !AnyDropdownExpanded())
            {
                CommonObjects.GetFMODSoundEvents().PlayEvent("BackButton");
                animator.SetTrigger("BackButton");
                onBack.Invoke();
            }
        }

        private TMP_Dropdown[] allDropdowns;

        /// <summary>
        /// There is an issue with the input system that will leave exited dropdowns animationless.
        /// </summary>
        private bool AnyDropdownExpanded()
        {
            foreach (TMP_Dropdown drop in allDropdowns)
            {
                if (drop.IsExpanded) return true;
            }
            return false;
        }
    }
}
