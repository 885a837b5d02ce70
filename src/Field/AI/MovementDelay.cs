/*
 * Animator state behaviour that stops the parent entity and waits a random time before firing
 * Continue. The wait range comes from two animator floats whose names are set per state; the idle
 * movements write such floats in Start.
 */
using UnityEngine;

namespace Field.AI
{
    public class MovementDelay : StateMachineBehaviour
    {
        [SerializeField] private string pauseFloatMin;
        [SerializeField] private string pauseFloatMax;

        private float timer;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            // The entity is the parent transform of the animator's object; both the spline and
            // free movement are stopped.
            Component parent = animator.transform.parent;
            Logging.GetComponent<FieldEntity>(parent.gameObject).StopSpline();
            Logging.GetComponent<FieldEntity>(parent.gameObject).StopMoving();

            // Float Random.Range includes both ends; equal min and max give a fixed pause.
            float pauseTime = UnityEngine.Random.Range(animator.GetFloat(pauseFloatMin), animator.GetFloat(pauseFloatMax));
            timer = pauseTime;
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                animator.SetTrigger("Continue");
            }
        }
    }
}
