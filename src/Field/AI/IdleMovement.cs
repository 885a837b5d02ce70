/*
 * Abstract base for idle movements driven by IdleBehavior, which calls BeginMovement on state
 * entry and Move on each frame. Awake caches the animator and the shared AICommon, so an override
 * of Awake must call base.
 */
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public abstract class IdleMovement : MonoBehaviour
    {
        protected Animator animator;
        protected AICommon common;

        public abstract void BeginMovement();

        public abstract void Move();

        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();
            common = GetComponent<AICommon>();
        }
    }
}
