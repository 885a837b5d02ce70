/*
 * Passes the item of its sibling GearMenuItem to the gear screen's CompareStats on selection; the
 * required component ensures that sibling exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Field.UI
{
    [RequireComponent(typeof(GearMenuItem))]
    public class GearEquipMenuItem : MonoBehaviour, ISelectHandler
    {
        public void OnSelect(BaseEventData eventData)
        {
            var mainMenuUI = CommonObjects.GetMainMenuUI();
            mainMenuUI.gear.CompareStats(GetComponent<GearMenuItem>().gear.item);
        }
    }
}
