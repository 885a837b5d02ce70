/*
 * Shows a gig popup: it looks up the gig item by name, displays its DisplayName, plays the Enter
 * animation and submits gig stats.
 */
using Field;

using Global.UI;

using PixelCrushers.DialogueSystem;


using TMPro;

using UnityEngine;

namespace Field.UI
{
    [RequireComponent(typeof(Animator))] // Enforce requirement
    public class GigNotification : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI gigTitle;

        public void GigPopup(string gigEntityName)
        {
            Item gigItem = DialogueManager.MasterDatabase.GetItem(gigEntityName);
            gigTitle.text = gigItem.LookupValue("DisplayName");
            GetComponent<Animator>().SetTrigger("Enter");

            CommonObjects.GetGlobal().gamestoreManager.SubmitGigStats();
        }
    }
}
