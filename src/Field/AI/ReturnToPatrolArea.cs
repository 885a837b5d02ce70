/*
 * Sends the parent entity back to the point where aggro began using pathfinding, with aggro
 * detection turned off until the idle state is entered again.
 */
using PixelCrushers.DialogueSystem;
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public class ReturnToPatrolArea : ReturnMovement
    {
        public float movementSpeed;

        public override void BeginMovement()
        {
            common.parentEntity.MoveToAIDestination(common.aggroPoint, movementSpeed);
            Logging.GetComponent<EnemyAggro>(gameObject).Active = false;
        }

        public override void Move()
        {
            // If the nearest node to that point was walkable, the destination itself must be
            // reached; otherwise, reaching the end of the computed path counts as arrival.
            if (common.aggroWalkable && common.parentEntity.path.reachedDestination ||
                !common.aggroWalkable && common.parentEntity.path.reachedEndOfPath)
            {
                animator.SetTrigger("ReturnDone");
            }
        }

        public override void OnExit()
        {
            // do nothing
        }
    }
}
