/*
 * Chases the player without pathfinding, steering the parent entity straight at the player's
 * current position every frame. The player transform is cached on entry. Each Move first checks
 * the leash radius around the aggro point and the timeout, and steers only when neither has ended
 * the state.
 */
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    public class ChaseNoPathReactive : ReactiveMovement
    {
        public float movementSpeed;
        public string chaseFMODNick; //fmod nick
        private Transform player;

        public override void BeginMovement()
        {
            base.BeginMovement();

            player = CommonObjects.GetFieldPlayer().transform;
        }

        public override void Move()
        {
            // when far away, return to patrol area
            bool breakEarly = CheckOutsideRadius(common.aggroPoint);
            breakEarly = breakEarly || CheckTimeOut();
            if (!breakEarly)
            {
                Vector3 parentPosition = common.parentEntity.transform.position;
                // Recomputed every frame, so the heading follows a moving player; walls between
                // them are not avoided.
                Vector3 playerDirection = player.position - parentPosition;
                common.parentEntity.Move(new Vector2(playerDirection.normalized.x, playerDirection.normalized.y), movementSpeed);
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
