
/*
 * Ties an exclamation marker to an Animator state: the EnemyAggro on the animator's own GameObject
 * shows it when the state is entered and hides it when the state is left.
 */
namespace Field.AI
{
    using UnityEngine;

    public class AggroExclamation : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            Logging.GetComponent<EnemyAggro>(animator.gameObject).ShowExclamation();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            Logging.GetComponent<EnemyAggro>(animator.gameObject).HideExclamation();
        }
    }
}
