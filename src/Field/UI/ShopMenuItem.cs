/*
 * Shop list entry. Load fills the name, price and icon from an Item, adds the eligible character's
 * portrait for mods, and sets a SoldOut Animator flag from ownership. Selecting the entry tells
 * the shops menu to show the item and remember this entry; clicking it passes the item to the
 * shops menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Core;
using Global.UI;
using PixelCrushers.DialogueSystem;
namespace Field.UI {
    
    public class ShopMenuItem : MonoBehaviour, IMenuItem, ISelectHandler
    {
        [SerializeField] private TextMeshProUGUI itemName = null;
        [SerializeField] private TextMeshProUGUI price = null;
        [SerializeField] private Image icon = null;
        [SerializeField] private Image characterIcon = null;

        Item itemForSale;
        public void Load<ItemType>(ItemType data) {
            // The generic argument is cast with as, so Load works only when it is given an Item.
            Item item = data as Item;
            itemForSale = item;

            icon.sprite = CommonObjects.GetGlobalSprite(item, "IconSlot");
            UIHelper.SetText(itemName, item.LookupValue("DisplayName"));
            UIHelper.SetText(price, CoreHelper.GetMoneyText(item.LookupValue("Price")));
            // Only mods show a character icon; for other item types characterIcon keeps its
            // current sprite.
            if (CoreHelper.GetItemType(item) == ArticyEnums.ItemType.Mod) {
                Item partyChar = DialogueManager.MasterDatabase.GetSlot(item, "EligibleCharacter");
                characterIcon.sprite = CommonObjects.GetGlobalSprite(partyChar, "StavePortrait");
            }
            GetComponent<Animator>().SetBool("SoldOut", CoreHelper.HasItem(itemForSale));
        }
        public void OnSelect(BaseEventData eventData) {
            ShopsMenuUI shopsMenuUI = CommonObjects.GetShopsMenuUI();
            shopsMenuUI.LoadItem(itemForSale);
            shopsMenuUI.MenuItemCursorMemory = gameObject;
            // SoldOut is checked again on select, so a purchase made since Load shows when the
            // entry is selected again.
            GetComponent<Animator>().SetBool("SoldOut", CoreHelper.HasItem(itemForSale));
        }

        public void OnClick() {
            CommonObjects.GetShopsMenuUI().ClickItem(itemForSale);
        }
    }
}
