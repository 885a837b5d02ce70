/*
 * Moves the player to this room inside the enclosing indoor section when a collider tagged
 * PlayerIndoorCollision touches the trigger.
 */
using UnityEngine;

namespace Field
{
    public class IndoorRoomEntrance : MonoBehaviour
    {
        [SerializeField]
        private IndoorRoom root;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if ( collision.CompareTag("PlayerIndoorCollision") )
            {
                root.gameObject.GetComponentInParent<Indoors>().EnterRoom(root);
            }
        }
    }
}
