/*
 * Leaves the linked indoor section whenever a collider tagged PlayerIndoorCollision enters this
 * trigger.
 */
using UnityEngine;

namespace Field
{
    public class IndoorExit : MonoBehaviour
    {
        [SerializeField]
        private Indoors root;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if ( collision.CompareTag("PlayerIndoorCollision") )
            {
                root.Exit();
            }
        }

    }
}
