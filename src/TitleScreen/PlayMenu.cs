/*
 * Animator state behaviour that opens the play menu on the animator's TitleScreenUI whenever its
 * state is entered.
 */
using UnityEngine;

namespace TitleScreen
{
  public class PlayMenu : StateMachineBehaviour
  {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      animator.GetComponent<TitleScreenUI>().ShowPlayMenu();
    }
  }
}
