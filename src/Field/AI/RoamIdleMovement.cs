/*
 * Idle roaming in straight segments. Each BeginMovement picks a random direction and duration, or
 * heads back toward the starting position when outside the radius, and starts the parent entity
 * moving. Move only counts down and fires Pause. Start writes the pause range to the animator for
 * the delay state.
 */
using UnityEngine;

namespace Field.AI
{
    public class RoamIdleMovement : IdleMovement
    {
        public float radius;

        public float pauseTimeMin;
        public float pauseTimeMax;

        public float moveTimeMin;
        public float moveTimeMax;

        public float movementSpeed;

        private float moveTimer;

        void Start()
        {
            animator.SetFloat("IdlePauseTimeMin", pauseTimeMin);
            animator.SetFloat("IdlePauseTimeMax", pauseTimeMax);
            moveTimer = 0;
        }

        public override void BeginMovement()
        {
            Transform parentTransform = common.parentEntity.transform;
            moveTimer = Random.Range(moveTimeMin, moveTimeMax);
            // The random draw from the square is normalized to unit length, giving a random
            // heading.
            Vector2 movementDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            // if (too far away from patrol area), bring it back
            if (Vector3.Distance(parentTransform.position, common.parentEntity.StartingPosition) > radius)
            {
                movementDirection = common.parentEntity.StartingPosition - parentTransform.position;
                movementDirection.Normalize();
            }
            common.parentEntity.Move(movementDirection, movementSpeed);
        }

        public override void Move()
        {
            moveTimer -= Time.deltaTime;
            // switch state to Paused after timeout
            if (moveTimer <= 0f)
            {
                // Pause is set on each frame after the timer runs out, until the animator leaves
                // the state.
                animator.SetTrigger("Pause");
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
