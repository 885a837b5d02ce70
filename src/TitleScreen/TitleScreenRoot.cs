/*
 * Animator state behaviour for the root menu: entering shows it through TitleScreenUI, and leaving
 * disables every selectable under it so it ignores input in other states.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TitleScreen
{
  public class TitleScreenRoot : StateMachineBehaviour
  {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      animator.GetComponent<TitleScreenUI>().Show();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
      var screenUI = animator.GetComponent<TitleScreenUI>();
      screenUI.EnableRootInteraction(false);
    }
  }
}
