/*
 * One equipment slot on the gear screen, displayed through its sibling GearMenuItem. Selecting it
 * records it as the gear screen's SelectedSlot. Load shows the item and, for Mod items, a warning
 * when the selected character cannot afford the hype cost. A click on slot 1 of the Mods type goes
 * to CoreClick, and any other slot goes to GearSlotClick.
 */
using Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Field.UI
{
    [RequireComponent(typeof(GearMenuItem))]
    public class GearSlotButton : MonoBehaviour, ISelectHandler
    {
        public EquippableInventoryType inventoryType;
        public int slot;
        public bool excludeClassSlot;
        [Tooltip("Game String field for Equipment List Type Header Label")] 
        public string equipmentListHeaderGameStringField;
        public string frameIconChildName;
        
        [SerializeField] private GameObject hypeWarning;
        
        private GearMenuItem menuItem;
        private MainMenuUI ui;
        
        #region Unity Hooks

        private void Awake()
        {
            menuItem = GetComponent<GearMenuItem>();        
            // Both are cached in Awake because OnSelect and Load rely on them.
            ui = CommonObjects.GetMainMenuUI();
        }

        #endregion Unity Hooks

        public void OnSelect(BaseEventData eventData)
        {
            //tell gear what slot is selected
            ui.gear.SelectedSlot = this;
        }
        
        public void Load(OutputItem gear)
        {
            menuItem.Load(gear);
            
            if (gear.item.GetItemType() == ArticyEnums.ItemType.Mod) //if the item is gear, determine if the hype cost for this char is incurrable
            {
                PartyCharacter curChar = ui.gear.charSelector.GetSelectedCharacter();
                int hypeCost = gear.item.GetHypeCost(curChar);
                // With a hype cost of 5 and a MaxHype of 4 the warning shows; with a cost equal to
                // MaxHype it does not.
                hypeWarning.SetActive(hypeCost > curChar.CombatantRef.Current.MaxHype);
                return;
            }

            // Non-Mod items never show the warning.
            hypeWarning.SetActive(false);
        }
        
        public void SlotClick()
        {
            var mainMenuUI = CommonObjects.GetMainMenuUI();
            
            // Only slot 1 of the Mods type counts as the core slot.
            if (slot == 1 && inventoryType == EquippableInventoryType.Mods)
            {
                mainMenuUI.gear.CoreClick();
            }
            else
            {
                mainMenuUI.gear.GearSlotClick();
            }
        }
    }
}
