/*
 * Idle wandering in which the parent entity drifts along a randomly jittered heading for a random
 * time, then fires the animator's Pause trigger. BeginMovement picks a random unit direction and
 * duration. Move steers back toward the starting position when outside the radius, adds jitter
 * scaled by frame time, and holds the horizontal sign steady near straight up or down so facing
 * does not flicker. Start writes the pause range to the animator for the delay state.
 */
using UnityEngine;

namespace Field.AI
{
    public class ErraticIdleMovement : IdleMovement
    {
        public float radius;

        public float pauseTimeMin;
        public float pauseTimeMax;

        public float moveTimeMin;
        public float moveTimeMax;

        public float movementSpeed;

        [Tooltip("Affecting this changes how wildly fast the movement angle is changed per frame.")]
        public float erraticValue = 25f;

        [Tooltip("Threshold value to check whether 'too close' to facing up or down")]
        public float edgeCheckThreshold = 0.16f;

        [Tooltip("Duration to guarantee that it faces one way only")]
        public float forceFacingDuration = 0.05f;

        private Vector2 movementDirection;
        private float forceFacingTimer;
        /// <summary>
        /// The sign of x (-1 or 1) that x is held to while forceFacingTimer is positive.
        /// </summary>
        private float forceFacingValue;

        private float moveTimer;

        void Start()
        {
            animator.SetFloat("IdlePauseTimeMin", pauseTimeMin);
            animator.SetFloat("IdlePauseTimeMax", pauseTimeMax);

            forceFacingTimer = 0f;
            forceFacingValue = -1f;
            moveTimer = 0f;
        }

        public override void BeginMovement()
        {
            moveTimer = Random.Range(moveTimeMin, moveTimeMax);
            forceFacingTimer = 0f;
            // Both components are drawn from -1 to 1 and then normalized, which gives a random
            // heading of unit length.
            movementDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        }

        public override void Move()
        {
            // if too far away from original position, go back towards original position
            Transform parentTransform = common.parentEntity.transform;
            // Atan2(x, y) is measured from the +y axis, so 0 means straight up and ±PI straight
            // down. For example, heading (0.1, 0.99) gives about 0.10, which is inside the default
            // 0.16 threshold.
            float angle = Mathf.Atan2(movementDirection.x, movementDirection.y);
            if (Vector3.Distance(parentTransform.position, common.parentEntity.StartingPosition) > radius)
            {
                movementDirection = common.parentEntity.StartingPosition - parentTransform.position;
                forceFacingValue = Mathf.Sign(movementDirection.x);
            }
            // but if directly facing up or down, adjust course
            else if (Mathf.Abs(Mathf.Abs(angle) - Mathf.PI) <= edgeCheckThreshold ||
                Mathf.Abs(angle) <= edgeCheckThreshold)
            {
                // Restarting the timer here keeps the sign held for forceFacingDuration after the
                // heading leaves the near-vertical band.
                forceFacingTimer = forceFacingDuration;
                forceFacingValue = Mathf.Sign(movementDirection.x);
                movementDirection += Time.deltaTime * new Vector2(Random.Range(-erraticValue, erraticValue), Random.Range(-erraticValue, erraticValue));
                // Jitter may have flipped x, so this restores the earlier sign and the entity does
                // not turn around while moving nearly vertically.
                movementDirection.x = forceFacingValue * Mathf.Abs(movementDirection.x);
            }
            // if traveling up or down, also make sure it doesn't face towards that way too strongly
            else
            {
                movementDirection += Time.deltaTime * new Vector2(Random.Range(-erraticValue, erraticValue), Random.Range(-erraticValue, erraticValue));
                if (forceFacingTimer > 0f)
                {
                    forceFacingTimer -= Time.deltaTime;
                    movementDirection.x = forceFacingValue * Mathf.Abs(movementDirection.x);
                }
            }
            // Normalizing after the jitter keeps the step length set by movementSpeed alone.
            movementDirection.Normalize();
            common.parentEntity.Move(movementDirection, movementSpeed);

            // Once the timer reaches zero, Pause is set on each frame until the animator switches
            // state.
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0f)
            {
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
