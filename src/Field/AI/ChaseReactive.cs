/*
 * Chases the player through the parent entity's pathfinding destination, which BeginMovement sets
 * once using the player's transform. Move only polls the leash radius around the aggro point and
 * the timeout; either check sets the animator trigger that ends the state.
 */
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    public class ChaseReactive : ReactiveMovement
    {
        public float movementSpeed;

        public override void BeginMovement()
        {
            base.BeginMovement();

            Transform playerTransform = CommonObjects.GetFieldPlayer().transform;
            common.parentEntity.MoveToAIDestination(playerTransform, movementSpeed);
        }

        public override void Move()
        {
            if (CheckOutsideRadius(common.aggroPoint))
                return;
            if (CheckTimeOut())
                return;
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
