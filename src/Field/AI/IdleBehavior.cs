/*
 * Animator state behaviour that starts the object's IdleMovement and re-enables its EnemyAggro
 * when the state is entered, then calls Move on every update. The component is looked up on each
 * call rather than cached.
 */
using UnityEngine;

namespace Field.AI
{
    public class IdleBehavior : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            IdleMovement idle = Logging.GetComponent<IdleMovement>(animator.gameObject);
            idle.BeginMovement();

            EnemyAggro aggro = animator.GetComponent<EnemyAggro>();
            if (aggro != null)
            {
                aggro.Active = true;
            }
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            IdleMovement idle = Logging.GetComponent<IdleMovement>(animator.gameObject);
            idle.Move();
        }

    }
}
