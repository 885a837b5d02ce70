/*
 * Moves the parent entity straight away from the player's current position on each frame. Unlike
 * the chase variants, it measures the leash radius from the entity's starting position rather than
 * the aggro point. BeginMovement adds nothing beyond arming the shared timeout.
 */
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    public class FleeReactive : ReactiveMovement
    {
        public float movementSpeed;
        public string fleeFMODNick; //fmod nick

        public override void BeginMovement()
        {
            base.BeginMovement();
        }

        public override void Move()
        {
            // when far away, return to patrol area
            bool breakEarly = CheckOutsideRadius(common.parentEntity.StartingPosition);
            breakEarly = breakEarly || CheckTimeOut();
            if (!breakEarly)
            {
                Vector3 parentPosition = common.parentEntity.transform.position;
                Vector3 playerPosition = CommonObjects.GetFieldPlayer().transform.position;
                // Subtracting the player's position from the entity's gives a vector pointing away
                // from the player.
                Vector3 playerDirection = parentPosition - playerPosition;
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
