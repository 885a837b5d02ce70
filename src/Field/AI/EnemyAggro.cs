/*
 * Detects the player for an enemy. On detection it stores a snapshot of the entity in the shared
 * AICommon data and fires the animator's Aggro trigger. An animator state behaviour calls OnUpdate
 * on each frame. ShowExclamation and HideExclamation toggle the enemy's marker, and
 * ShowExclamation also plays the aggro sound. Return movements set Active to false, and entering
 * the idle state sets it back to true.
 */
using FMODUnity;
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AICommon))]
    public class EnemyAggro : MonoBehaviour
    {
        public float radius;

        [SerializeField] private FieldEnemy enemy;

        [SerializeField] private string aggroSoundFMODNick;

        private FieldPlayer player;
        private Animator animator;
        private AICommon common;

        public bool Active { get; set; }

        private void Awake()
        {
            Active = true;
            animator = GetComponent<Animator>();
            common = GetComponent<AICommon>();
            player = CommonObjects.GetFieldPlayer();
        }

        public void OnUpdate()
        {
            // All five conditions must hold: the player is visible, this component is active, the
            // level allows aggro, the player is within radius of the parent entity, and the player
            // is on this object's layer.
            if (!player.Invisible && Active && enemy.LevelShouldAggro() && Vector3.Distance(common.parentEntity.transform.position, player.transform.position) <= radius && player.gameObject.layer == gameObject.layer)
            {
                NNInfo closestNode = AstarPath.active.GetNearest(common.parentEntity.transform.position);
                // ReturnToPatrolArea reads this flag to decide which arrival test ends the return
                // trip.
                common.aggroWalkable = closestNode.node.Walkable;

                common.aggroPoint = common.parentEntity.transform.position;
                common.aggroResume = true;
                // The spline direction and moving flag are saved so PathIdleMovement can resume
                // its tween exactly as it was.
                common.aggroSplineReversed = common.parentEntity.splineReverseDirection;
                common.aggroWasMoving = common.parentEntity.IsAnimatedMoving();
                animator.SetTrigger("Aggro");
            }
        }

        public void OnExit()
        { }

        public void ShowExclamation()
        {
            enemy.ShowExclamation(true);
            CommonObjects.GetFMODSoundEvents().PlayEvent(aggroSoundFMODNick, common.parentEntity.transform.position);
        }

        public void HideExclamation()
        {
            enemy.ShowExclamation(false);
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }

}
