/*
 * Charges the parent entity in a straight line toward the player. The direction uses the player's
 * position at the moment the reactive state begins. BeginMovement starts the motion once. Move
 * never steers; it only checks the leash radius around the aggro point, the shared timeout and the
 * charge timer.
 */
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    public class ChargeReactive : ReactiveMovement
    {
        [Tooltip("Duration that a single charge lasts.")]
        public float chargeTime;
        [Tooltip("Duration that the pause in between charges lasts.")]
        public float pauseTime;
        public float movementSpeed;
        public string chargeFMODNick; //fmod nick

        private float moveTimer;

        public override void BeginMovement()
        {
            base.BeginMovement();

            Transform playerTransform = CommonObjects.GetFieldPlayer().transform;
            Vector3 parentPosition = common.parentEntity.transform.position;
            Vector3 playerDirection = playerTransform.position - parentPosition;
            // The heading is fixed here and Move never recomputes it, so a player who steps aside
            // is not tracked during the charge.
            common.parentEntity.Move(new Vector2(playerDirection.normalized.x, playerDirection.normalized.y), movementSpeed);
            moveTimer = chargeTime;
        }

        public override void Move()
        {
            bool breakEarly = CheckOutsideRadius(common.aggroPoint);
            breakEarly = breakEarly || CheckTimeOut();
            if (!breakEarly)
            {
                // Counts down only while inside the radius and not timed out. Once at zero, Pause
                // is set on every frame until the animator leaves the state.
                moveTimer -= Time.deltaTime;
                if (moveTimer <= 0f)
                {
                    animator.SetTrigger("Pause");
                }
            }
        }

        public override void Exit()
        {
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
