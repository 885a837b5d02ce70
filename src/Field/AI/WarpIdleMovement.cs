/*
 * Idle movement that teleports the enemy between walkable graph nodes near its start. Start
 * gathers the walkable nodes reachable within radius steps of a breadth-first search from the node
 * nearest the parent, and builds a Warping helper. Each BeginMovement picks a random node and
 * restarts the warp, and Move steps it until it finishes, then fires Pause.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

namespace Field.AI
{
    public class WarpIdleMovement : IdleMovement
    {
        public int radius;

        public float idleAnimTimeMin;
        public float idleAnimTimeMax;

        public float invisibleTime;

        private List<Vector3> eligibleNodes;
        private FieldEnemy parentEnemy;
        private Animator parentAnim;

        private Warping warping;

        void Start()
        {
            parentEnemy = Logging.GetComponent<FieldEnemy>(common.parentEntity.gameObject);
            parentAnim = common.parentEntity.animator;
            warping = new Warping(invisibleTime, parentEnemy, parentAnim);

            // collect eligible walkable nodes
            eligibleNodes = new List<Vector3>();
            NNInfo nearest = AstarPath.active.GetNearest(transform.parent.position);
            // The BFS depth counts graph steps, not world units, which is why radius is an int.
            foreach (GraphNode node in PathUtilities.BFS(nearest.node, radius)) {
                if (node.Walkable) {
                    eligibleNodes.Add((Vector3) node.position);
                }
            }

            animator.SetFloat("IdlePauseTimeMin", idleAnimTimeMin);
            animator.SetFloat("IdlePauseTimeMax", idleAnimTimeMax);
        }

        public override void BeginMovement()
        {
            // Integer Random.Range excludes the upper bound, so every index is valid. This
            // requires at least one eligible node.
            int eligibleIdx = Random.Range(0, eligibleNodes.Count);
            warping.Init(eligibleNodes[eligibleIdx]);
        }

        public override void Move()
        {
            if (!warping.Update()) {
                animator.SetTrigger("Pause");
            }
        }

        void OnDrawGizmosSelected()
        {
            NNInfo nearest = AstarPath.active.GetNearest(transform.parent.position);
            // Drawing is skipped when no graph node is found near the parent.
            if (nearest.node == null) {
                return;
            }
            foreach (GraphNode node in PathUtilities.BFS(nearest.node, radius)) 
            {
                if (node.Walkable) {
                    Gizmos.DrawIcon((Vector3)node.position, "asdf");
                }
            }
        }
    }
}
