/*
 * Receives the Dialogue System's usable and conversation callbacks for the field. It shows the
 * selector with a usable's parsed name, hides it on deselect, turns the entity toward a used
 * object, and passes conversation start and end to FieldMain.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using TMPro;
using Global.UI;

namespace Field
{
    public class UsableEvents : MonoBehaviour
    {
        public GameObject selector;
        public FieldEntity entity;
        public float autoFaceTolerance;
        [SerializeField] FieldMain main;

        public void SelectUsable(Usable usable)
        {
            // Focus UI on usable.
            var usableName = FormattedText.ParseCode(usable.GetName());
            // An empty parsed name leaves the selector as it was.
            if (usableName.Length > 0)
            {
                var tmpUI = selector.GetComponentInChildren<TextMeshProUGUI>(true);
                UIHelper.SetText(tmpUI, usableName);
                selector.SetActive(true);
            }
        }

        public void DeselectUsable(Usable usable)
        {
            selector.SetActive(false);
        }

        public void OnUse(Usable usable)
        {
            if (usable.autoFaceOnUse)
            {
                Transform focusObject = usable.autoFaceObject == null ? usable.transform : usable.autoFaceObject;
                // Only horizontal distance counts: with tolerance 0.5, an entity at x 2 does not
                // turn toward an object at x 2.3.
                if (Mathf.Abs(entity.transform.position.x - focusObject.position.x) > autoFaceTolerance)
                {
                    entity.FaceToward(focusObject);
                }
            }
        }

        public void OnConversationStart(Transform conversant)
        {
            main.ConversationStart(conversant);
        }

        public void OnConversationEnd(Transform conversant)
        {
            main.ConversationEnd(conversant);
        }
    }
}
