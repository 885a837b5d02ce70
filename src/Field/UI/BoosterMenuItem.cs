/*
 * Fills and colours one row of the booster menu. Load takes an OutputItem and shows its beat's
 * icon and name only if the inventory holds that beat. The row is active only when the beat is
 * owned and has an UpgradedBeat slot, and then it shows that upgrade's price. Selecting the row
 * loads the beat into the field's booster UI and records the row for cursor memory; clicking
 * passes the beat to the booster UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

using PixelCrushers.DialogueSystem;
using Global;
using Global.UI;
using Core;

namespace Field.UI
{
    public class BoosterMenuItem : MonoBehaviour, IMenuItem, ISelectHandler, IDeselectHandler
    {
        [SerializeField] TextMeshProUGUI itemName;
        [SerializeField] TextMeshProUGUI price;
        [SerializeField] Image icon;
        [SerializeField] GameObject cursor;
        [SerializeField] Image optionContainer;

        Item beat;
        bool active;

        public void Load<ItemType>(ItemType data)
        {
            // Only OutputItem data is read here; the row keeps just the beat it wraps.
            var booster = (data as OutputItem);
            // Set the item we want to upgrade.
            beat = booster.item;

            // Restrict item name.
            if (CommonObjects.GetInventory().HasItem(beat.Name))
            {
                icon.sprite = CommonObjects.GetGlobalSprite(beat, "IconSlot");
                UIHelper.SetText(itemName, beat.LookupValue("DisplayName"));
            }
            else
            {
                // Unowned beats hide their icon and show a shared placeholder title instead of
                // their name.
                icon.gameObject.SetActive(false);
                var globalStrings = CommonObjects.GetGlobal().gameStrings;
                UIHelper.SetText(itemName, globalStrings.LookupString("MainMenuStrings", "UndiscoveredTitle"));
            }

            // Restrict price.
            Item upgradedBeat = DialogueManager.MasterDatabase.GetSlot(beat, "UpgradedBeat");
            // An unowned beat is always inactive with no price shown, even if an upgrade exists.
            if (upgradedBeat == null || !CommonObjects.GetInventory().HasItem(beat.Name))
            {
                Activate(false);
                price.gameObject.SetActive(false);
            }
            else
            {
                Activate(true);
                UIHelper.SetText(price, CoreHelper.GetMoneyText(upgradedBeat.LookupValue("Price")));
            }
        }

        public void Activate(bool activate)
        {
            active = activate;
            // Activate repaints at once: the selected row gets its selected colours and any other
            // row its idle ones.
            if (EventSystem.current.currentSelectedGameObject == this.gameObject)
                OnSelect(null);
            else
                OnDeselect(null);
        }

        public void OnSelect(BaseEventData eventData)
        {
            var boosterUI = CommonObjects.GetFieldMain().boosterUI;

            boosterUI.LoadItem(beat);
            // Recording this row lets the booster UI return the cursor here later.
            boosterUI.MenuItemCursorMemory = this.gameObject;

            cursor.SetActive(true);
            // Selected rows use a light box with dark text when active, and a dark box with grey
            // text when inactive.
            if (active)
            {
                optionContainer.color = new Color(1f, 1f, 1f);
                itemName.color = new Color(0f, 0f, 0f);
                price.color = new Color(0f, 0f, 0f);
            }
            else
            {
                optionContainer.color = new Color(0.16981f, 0.16981f, 0.16981f);
                itemName.color = new Color(0.58491f, 0.58491f, 0.58491f);
                price.color = new Color(193f / 255f, 193f / 255f, 193f / 255f);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            cursor.SetActive(false);
            // Idle rows always have a black box, with white text when active and grey text when
            // inactive.
            optionContainer.color = new Color(0f, 0f, 0f);
            if (active)
            {
                itemName.color = new Color(1f, 1f, 1f);
                price.color = new Color(1f, 1f, 1f);
            }
            else
            {
                itemName.color = new Color(0.58491f, 0.58491f, 0.58491f);
                price.color = new Color(193f / 255f, 193f / 255f, 193f / 255f);
            }
        }

        public void OnClick()
        {
            CommonObjects.GetFieldMain().boosterUI.ClickItem(beat);
        }
    }
}
