/*
 * Abstract base for movements back to the patrol area. ReturnToPatrolBehavior drives it through
 * BeginMovement, a per-frame Move and OnExit. Awake caches the animator and AICommon and writes
 * pauseTime to the ReturnPauseTime float.
 */
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public abstract class ReturnMovement : MonoBehaviour
    {
        public float pauseTime;

        protected Animator animator;
        protected AICommon common;

        public abstract void BeginMovement();

        public abstract void Move();

        public abstract void OnExit();

        private void Awake()
        {
            animator = GetComponent<Animator>();
            common = GetComponent<AICommon>();
            animator.SetFloat("ReturnPauseTime", pauseTime);
        }
    }
}
