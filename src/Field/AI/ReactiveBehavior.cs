/*
 * Animator state behaviour that calls BeginMovement on the object's ReactiveMovement when the
 * state is entered and Move on every update. It looks the component up on each call.
 */
using UnityEngine;

namespace Field.AI
{
    public class ReactiveBehavior : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ReactiveMovement idle = Logging.GetComponent<ReactiveMovement>(animator.gameObject);
            idle.BeginMovement();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ReactiveMovement idle = Logging.GetComponent<ReactiveMovement>(animator.gameObject);
            idle.Move();
        }
    }
}
