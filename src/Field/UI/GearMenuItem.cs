/*
 * A gear list entry that shows an OutputItem: its name, frame icon, slot icon, and a character
 * icon when a character is attached. Selecting it makes the gear screen load the item. Clicking it
 * equips the item only when it is active, and plays the fail sound otherwise.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Core;
using Global.UI;

namespace Field.UI
{
    public class GearMenuItem : MonoBehaviour, IMenuItem, ISelectHandler
    {
        [SerializeField] private TextMeshProUGUI gearName;
        [SerializeField] private Image icon;
        [SerializeField] private Image characterIcon;
        [SerializeField] private Transform frameIconParent;
        public OutputItem gear { get; private set; }

        #region UIElement implementation

        public void Load<ItemType>(ItemType data)
        {
            OutputItem loadData = data as OutputItem;
            gear = loadData;
            UIHelper.SetText(gearName, gear.item.LookupValue("DisplayName"));
            // frameIconChildName must name a direct child of frameIconParent; Find returns null
            // otherwise.
            UIHelper.SetActive(frameIconParent.Find(loadData.frameIconChildName).gameObject);

            // The Animator's "Inactive" bool is the inverse of the item's active flag.
            GetComponent<Animator>().SetBool("Inactive", !loadData.active);

            icon.sprite = CommonObjects.GetGlobalSprite(gear.item, "IconSlot");

            // The character icon's parent is only switched on here; with no character it is left
            // as it was.
            if (gear.character != null)
            {
                characterIcon.transform.parent.gameObject.SetActive(true);
                Item art = gear.character.articyChar;
                characterIcon.sprite = CommonObjects.GetGlobalSprite(art, "StavePortrait");
            }
        }

        #endregion UIElement implementation

        public void OnSelect(BaseEventData eventData)
        {
            MainMenuUI mainMenuUI = CommonObjects.GetMainMenuUI();
            mainMenuUI.gear.LoadGear(gear.item);
        }

        public void EquipClick()
        {
            MainMenuUI mainMenuUI = CommonObjects.GetMainMenuUI();
            // Only active items reach EquipGear.
            if (gear.active)
            {
                mainMenuUI.gear.EquipGear(this);
            }
            else
            {
                mainMenuUI.fmodPlayer.PlayEvent(mainMenuUI.menuAudio.failSound);
            }
        }
    }
}
