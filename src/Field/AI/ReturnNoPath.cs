/*
 * Sends the parent entity straight back to its starting position without pathfinding and turns off
 * aggro detection for the trip. The direction is set once on entry, and Move only checks for
 * arrival.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public class ReturnNoPath : ReturnMovement
    {
        public float movementSpeed;

        public override void BeginMovement()
        {
            Vector3 dir = common.parentEntity.StartingPosition - common.parentEntity.transform.position;
            dir.Normalize();
            common.parentEntity.Move(new Vector2(dir.x, dir.y), movementSpeed);
            // Detection stays off until IdleBehavior turns it back on when the idle state is
            // entered.
            Logging.GetComponent<EnemyAggro>(gameObject).Active = false;
        }

        public override void Move()
        {
            // Arrival within 0.1 units in 2D fires ReturnDone, which is set again on each frame
            // until the state changes.
            if (Vector2.Distance(common.parentEntity.StartingPosition, common.parentEntity.transform.position) < 0.1f)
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
