/*
 * Animator state behaviour that forwards its state's updates and its exit to the EnemyAggro
 * component on the animator's object, and does nothing when that component is absent.
 */
using UnityEngine;

namespace Field.AI
{
    public class EnemyAggroBehavior : StateMachineBehaviour
    {
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            EnemyAggro behavior = animator.GetComponent<EnemyAggro>();
            if (behavior != null)
            {
                behavior.OnUpdate();
            }
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            EnemyAggro behavior = animator.GetComponent<EnemyAggro>();
            if (behavior != null)
            {
                behavior.OnExit();
            }
        }
    }
}
