/*
 * Animator state behaviour that shows the config menu on enter and hides it on exit, resetting its
 * cursor memory unless the layer has moved on to Rebinding, so coming back from rebinding keeps
 * the cursor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TitleScreen
{
  public class TitleConfigMenu : StateMachineBehaviour
  {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      animator.GetComponent<TitleScreenUI>().configMenu.Show();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      var titleScreenUI = animator.GetComponent<TitleScreenUI>();

      titleScreenUI.configMenu.Hide();

      if (!animator.GetCurrentAnimatorStateInfo(layerIndex).IsName("Rebinding"))
      {
        titleScreenUI.configMenu.ResetCursorMemory();
      }
    }
  }
}
