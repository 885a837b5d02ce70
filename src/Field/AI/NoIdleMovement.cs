/*
 * Idle movement that leaves the entity where it is; both BeginMovement and Move do nothing.
 */
using UnityEngine;

namespace Field.AI
{
    public class NoIdleMovement : IdleMovement
    {
        public override void BeginMovement()
        {
        }
        
        public override void Move()
        {
            // do nothing
        }
    }
}
