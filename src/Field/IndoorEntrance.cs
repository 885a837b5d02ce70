/*
 * Sends the player into an indoor section when a collider tagged PlayerIndoorCollision touches
 * this trigger. It enters the configured room, or the section's initial interior when none is set.
 */
using UnityEngine;

namespace Field
{
    public class IndoorEntrance : MonoBehaviour
    {
        [SerializeField]
        private Indoors root;

        [Tooltip("Optional, uses 'initial interior' if unspecified")]
        [SerializeField]
        private IndoorRoom roomToEnter;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if ( collision.CompareTag("PlayerIndoorCollision") )
            {
                var room = roomToEnter != null ? roomToEnter : root.initialInterior;
                root.Enter(room);
            }
        }

    }
}
