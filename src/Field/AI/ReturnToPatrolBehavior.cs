/*
 * Animator state behaviour that drives the object's ReturnMovement. It calls BeginMovement on
 * entry, Move on each update and OnExit on leaving the state. The component is fetched on every
 * call rather than cached, so whichever ReturnMovement the object holds at that moment is used.
 */
using UnityEngine;

namespace Field.AI
{
    public class ReturnToPatrolBehavior : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ReturnMovement idle = Logging.GetComponent<ReturnMovement>(animator.gameObject);
            idle.BeginMovement();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ReturnMovement idle = Logging.GetComponent<ReturnMovement>(animator.gameObject);
            idle.Move();
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            ReturnMovement idle = Logging.GetComponent<ReturnMovement>(animator.gameObject);
            idle.OnExit();
        }
    }
}
