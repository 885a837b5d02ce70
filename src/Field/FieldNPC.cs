/*
 * Lets an NPC stop, turn toward the other party and pause its AI during a conversation, and lets
 * FieldMain switch its dialogue trigger, entity and AI on or off together.
 */
using Field.AI;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field
{
    [RequireComponent(typeof(FieldEntity))]
    public class FieldNPC : MonoBehaviour
    {
        private FieldEntity entity;


        [SerializeField] private AICommon ai;
        [SerializeField] private DialogueSystemTrigger trigger;

        private void Awake()
        {
            entity = GetComponent<FieldEntity>();
        }

        public void OnConversationStart(Transform target)
        {
            // NPCs without an AI are left untouched, including their facing.
            if(ai != null)
            {
                entity.FaceToward(target);
                entity.StopMoving();
                ai.gameObject.SetActive(false);
            }
        }

        public void OnConversationEnd(Transform target)
        {
            if (ai != null)
            {
                ai.gameObject.SetActive(true);
            }
        }

        public void Activate(bool enable)
        {
            if (trigger != null)
            {
                trigger.enabled = enable;
            }

            entity.Activate(enable);

            if(ai != null)
            {
                // The AI is switched by activating its GameObject rather than the component.
                ai.gameObject.SetActive(enable);
            }
        }
    }
}
