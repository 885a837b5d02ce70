/*
 * Returns the enemy by warping it back to its starting position. BeginMovement restarts a Warping
 * sequence toward that position, and Move fires ReturnDone once the warp reports completion. Start
 * builds the helper from the parent's FieldEnemy and animator.
 */
using Pathfinding;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public class WarpReturnMovement : ReturnMovement
    {
        public float invisibleTime;

        private FieldEnemy parentEnemy;
        private Animator parentAnim;

        private Warping warping;

        void Start()
        {
            parentEnemy = Logging.GetComponent<FieldEnemy>(common.parentEntity.gameObject);
            parentAnim = common.parentEntity.animator;
            warping = new Warping(invisibleTime, parentEnemy, parentAnim);
        }

        public override void BeginMovement()
        {
            warping.Init(common.parentEntity.StartingPosition);
        }

        public override void Move()
        {
            if (!warping.Update()) {
                animator.SetTrigger("ReturnDone");
            }
        }

        public override void OnExit()
        {
            // do nothing
        }
    }
}
