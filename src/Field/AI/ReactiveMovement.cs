/*
 * Abstract base for aggro reactions such as chasing, charging or fleeing. Subclasses call the base
 * BeginMovement to arm the timeout. In Move they call CheckOutsideRadius and CheckTimeOut; either
 * check sets OutsideChaseRadius and returns true, so the caller skips its movement that frame.
 * Awake writes aggroPauseTime to the animator.
 */
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public abstract class ReactiveMovement : MonoBehaviour
    {
        public float radius;
        public float aggroPauseTime;

        [Tooltip("Timeout duration for the entire reactive state.")]
        public float timeOut; // when is, at most, the time this entire thing is reactive, after which return to entity patrol

        protected Animator animator;
        protected AICommon common;

        private float timeOutTimer;

        public abstract void Move();
        public abstract void Exit();

        private void Awake()
        {
            animator = GetComponent<Animator>();
            common = GetComponent<AICommon>();
            animator.SetFloat("AggroPauseTime", aggroPauseTime);
            timeOutTimer = 0f;
        }

        protected bool CheckOutsideRadius(Vector3 center)
        {
            // Distance is measured in 2D, so z is ignored. A layer mismatch with the player also
            // ends the reaction.
            if (Vector2.Distance(common.parentEntity.transform.position, center) > radius
                || CommonObjects.GetFieldPlayer().gameObject.layer != common.parentEntity.gameObject.layer)
            {
                animator.SetTrigger("OutsideChaseRadius"); // go back to broadcast
                return true;
            }
            return false;
        }

        protected bool CheckTimeOut()
        {
            // A timeOut of zero or less leaves the timer unarmed, so the reaction never times out.
            if (timeOutTimer > 0f)
            {
                timeOutTimer -= Time.deltaTime;
                if (timeOutTimer <= 0f)
                {
                    animator.SetTrigger("OutsideChaseRadius"); // go back to broadcast
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Overrides must call this, or the timeout is not rearmed for the new reaction.
        /// </summary>
        public virtual void BeginMovement()
        {
            timeOutTimer = timeOut;
        }
    }
}
