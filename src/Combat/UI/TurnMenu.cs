/*
 * Builds and drives the combat turn menu. Each Show method clears TurnMenuBank and adds
 * TurnMenuItem.Data entries. Their onSelect callbacks fill the item window, and their onClick
 * callbacks forward to CombatMain. Afterwards the method re-initialises ListPositionCtrl and
 * selects its current entry. The top menu lists performance (when unlocked and glam is full), the
 * active character's stocked mods, merch and escape. The submenus list merch, mix beats or
 * targets, followed by a generated Back entry. UpdateTurnMenu clicks the merch and escape entries
 * stored by the last ShowTurnMenu call, so it relies on that call having run.
 */
using Core;
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.UI
{
    [RequireComponent(typeof(Animator))]
    public class TurnMenu : MonoBehaviour
    {
        public TurnMenuBank bank;
        public ListPositionCtrl listControl;
        public ItemWindow itemWindow;

        public Animator stockVitalsWindow;
        public TextMeshProUGUI stockVitalsText;
        [System.NonSerialized]
        public GameObject firstMerchChild;
        /// <summary>
        /// When true, ShowTurnMenu still rebuilds the entries but neither activates the menu object
        /// nor selects an entry.
        /// </summary>
        public bool SquelchTurningOn { get; set; }

        private Animator anim;
        CombatMain main;
        /// <summary>
        /// Shortcut buttons are read from player 0 only.
        /// </summary>
        global::Rewired.Player input;
        
        /// <summary>
        /// Stored so the shortcut buttons in UpdateTurnMenu can click the same entries the list
        /// shows.
        /// </summary>
        private TurnMenuItem.Data merchMenuData;
        private TurnMenuItem.Data escapeData;

        private void Awake()
        {
            anim = GetComponent<Animator>();
            main = CommonObjects.GetCombatMain();
            input = global::Rewired.ReInput.players.GetPlayer(0);
            SquelchTurningOn = false;
        }

        public void UpdateStockVitals()
        {
            var gameStrings = CommonObjects.GetGlobal().gameStrings;
            // Text is the Stock label, the separator string, a space, then the party's stock text.
            UIHelper.SetText(stockVitalsText, gameStrings.LookupString("CoreStrings", "Stock") + gameStrings.LookupString("MiscStrings", "Separator") + " " + main.party.GetStockText());
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Clears the bar window so stale stave content does not show the next time the menu
            // opens.
            itemWindow.barWindow.Clear();
        }

        public void UpdateTurnMenu()
        {
            // Merch wins if both buttons go down in the same frame. Both clicks go through the
            // bank, so an inactive entry plays the error sound instead.
            if (input.GetButtonDown("CombatMerchMenu"))
            {
                bank.ClickItem(merchMenuData);
            }
            else if (input.GetButtonDown("CombatEscape"))
            {
                bank.ClickItem(escapeData);
            }
        }

        public void ShowTurnMenu(List<Item> mods)
        {
            if (!SquelchTurningOn)
            {
                gameObject.SetActive(true);
            }
            // Resets SkillSelect so each rebuilt menu starts out of the skill-select animation
            // state.
            AnimateSelect(false);
            Item performanceItem;
            TurnMenuItem.Data perfData;

            main.ui.ClearPlaylist();

            // Clears the bank's entries and the list's cursor memory before the top-level menu is
            // rebuilt.
            bank.ClearItems();
            listControl.ClearCursorMemory();

            // The performance entry appears only when both conditions hold; it is added first, so
            // it heads the list.
            if (main.party.IsPerformanceUnlocked() && main.IsGlamFull())
            {
                performanceItem = DialogueManager.MasterDatabase.GetItem("[Turn Menu] Performance Button");
                perfData = TurnMenuItem.NewData;
                perfData.item = performanceItem;
                perfData.title = performanceItem.LookupValue("DisplayName");
                perfData.sprite = CommonObjects.GetGlobalSprite(performanceItem, "IconSlot");
                perfData.onSelect = (data) =>
                {
                    // Selecting performance swaps the item window for the performance description
                    // and its bar layout, and hides the stock window.
                    var performanceClass = main.perfs.GetPerformanceClassActionLawsuit();
                    itemWindow.HideAllWindows();
                    itemWindow.effectText.text = main.perfs.GetPerformanceDescription();
                    itemWindow.barWindow.Load(performanceClass);
                    stockVitalsWindow.gameObject.SetActive(false);
                };
                perfData.onClick = (data) =>
                {
                    // Passes the captured perfData rather than the data argument.
                    main.PerformanceClick(perfData);
                };
                perfData.animBoolParam = performanceItem.LookupValue("AnimBoolParameter");
                perfData.onClickSound = performanceItem.LookupValue("OnClickSound");
                bank.AddItem(perfData);
            }

            var activeChar = main.party.ActiveChar();
            foreach(var modItem in activeChar.EquippedMods)
            {
                // Mods with empty inventory are left out entirely. Stocked mods the character
                // cannot afford are listed but inactive; for example, 3 hype against a cost of 5
                // makes the entry inactive.
                if(!main.inventory.IsEmpty(modItem))
                {
                    TurnMenuItem.Data modData = TurnMenuItem.NewData;
                    modData.item = modItem;
                    modData.title = modItem.LookupValue("DisplayName");
                    modData.sprite = CommonObjects.GetGlobalSprite(modItem, "IconSlot");
                    modData.onSelect = OnSelectMod;
                    modData.onClick = (data) => { main.ModClick(data); };
                    var hypeCost = CoreHelper.GetHypeCost(modItem, activeChar);
                    modData.active = activeChar.CombatantRef.CurrentHype >= hypeCost;
                    bank.AddItem(modData);
                }
            }

            var merchMenu = DialogueManager.MasterDatabase.GetItem("[Turn Menu] Merch Menu Button");
            merchMenuData = TurnMenuItem.NewData;
            merchMenuData.item = merchMenu;
            merchMenuData.title = merchMenu.LookupValue("DisplayName");
            merchMenuData.sprite = CommonObjects.GetGlobalSprite(merchMenu, "IconSlot");
            // Merch is clickable only when the inventory holds at least one merch item.
            merchMenuData.active = CommonObjects.GetInventory().GetAllMerch().Count > 0;
            merchMenuData.onSelect = (data) =>
            {
                itemWindow.Load(data.item, context: CommonObjects.GetParty().ActiveChar());
                stockVitalsWindow.gameObject.SetActive(false);
            };
            merchMenuData.onClick = (data) =>
            {
                main.turnMenuAnim.SetBool("MerchMenu", true);
            };
            merchMenuData.animBoolParam = merchMenu.LookupValue("AnimBoolParameter");
            merchMenuData.onClickSound = merchMenu.LookupValue("OnClickSound");
            bank.AddItem(merchMenuData);

            var escape = DialogueManager.MasterDatabase.GetItem("[Turn Menu] Escape Button");
            escapeData = TurnMenuItem.NewData;
            escapeData.item = escape;
            // Escape is enabled by the party override alone, or when the troop allows running and
            // the active character's hype meets hypeEscapePercentRequirement.
            escapeData.active = (main.party.AllowEscapeOverride || (main.bridge.CurrentTroop.allowRunning && main.party.ActiveChar().CombatantRef.IsPercentHype(main.party.hypeEscapePercentRequirement)));
            escapeData.title = escape.LookupValue("DisplayName");
            escapeData.sprite = CommonObjects.GetGlobalSprite(escape, "IconSlot");
            escapeData.onSelect = (data) =>
            {
                itemWindow.Load(data.item, context: CommonObjects.GetParty().ActiveChar());
                stockVitalsWindow.gameObject.SetActive(false);
            };
            escapeData.onClick = (data) => { main.EscapeClick(escapeData); };
            escapeData.animBoolParam = escape.LookupValue("AnimBoolParameter");
            escapeData.onClickSound = escape.LookupValue("OnClickSound");
            bank.AddItem(escapeData);
            
            // The list is initialised only after every AddItem call, so the list control sees the
            // full entry count before anything is selected.
            listControl.Init();
            listControl.InitListBoxes();
            // With squelching on, no entry is selected, so no onSelect callback changes the item
            // window.
            if (!SquelchTurningOn)
            {
                bank.SelectItem(listControl.selectedContentID);
            }
        }

        public void ShowMerchMenu(List<Item> merchList)
        {
            AnimateSelect(false);
            bank.ClearItems();
            // The playlist is cleared here, unlike in ShowMixMenu, which keeps it.
            main.ui.ClearPlaylist();
            foreach (var merch in merchList)
            {
                TurnMenuItem.Data merchData = TurnMenuItem.NewData;
                merchData.item = merch;
                merchData.title = merch.LookupValue("DisplayName");
                merchData.sprite = CommonObjects.GetGlobalSprite(merch, "IconSlot");
                merchData.onSelect = OnSelectMerch;
                merchData.onClick = (data) => { main.MerchClick(merchData); };
                var stock = merch.LookupInt("StockCost");
                // An entry is active only if current stock covers its StockCost; for example,
                // stock 4 against a cost of 5 is inactive.
                merchData.active = main.party.GetCurrentStock() >= stock;
                bank.AddItem(merchData);
            }
            var generatedButton = GenerateBackButton();
            bank.AddItem(generatedButton);
            listControl.Init();
            listControl.InitListBoxes();
            bank.SelectItem(listControl.selectedContentID);
        }

        /// <summary>
        /// Beat entries leave active at NewData's default and use the mod selection and click
        /// handlers.
        /// </summary>
        public void ShowMixMenu(List<Item> beatList)
        {
            AnimateSelect(false);
            bank.ClearItems();
            foreach(var beat in beatList)
            {
                TurnMenuItem.Data beatData = TurnMenuItem.NewData;
                beatData.item = beat;
                beatData.title = beat.LookupValue("DisplayName");
                beatData.sprite = CommonObjects.GetGlobalSprite(beat, "IconSlot");
                beatData.onSelect = OnSelectMod;
                beatData.onClick = (data) => { main.ModClick(beatData); };
                bank.AddItem(beatData);
            }
            var generatedButton = GenerateBackButton();
            bank.AddItem(generatedButton);
            listControl.Init();
            listControl.InitListBoxes();
            bank.SelectItem(listControl.selectedContentID);
        }

        /// <summary>
        /// Target entries are built by the caller; only the Back entry is added here.
        /// </summary>
        public void ShowTargets(List<TurnMenuItem.Data> targets)
        {
            bank.ClearItems();
            foreach(var target in targets)
            {
                bank.AddItem(target);
            }
            var generatedButton = GenerateBackButton();
            bank.AddItem(generatedButton);
            listControl.Init();
            listControl.InitListBoxes();
            bank.SelectItem(listControl.selectedContentID);
        }

        private TurnMenuItem.Data GenerateBackButton()
        {
            var back = DialogueManager.MasterDatabase.GetItem("[Turn Menu] Back Button");
            TurnMenuItem.Data backData = TurnMenuItem.NewData;
            backData.item = back;
            backData.active = true;
            backData.title = back.LookupValue("DisplayName");
            backData.sprite = CommonObjects.GetGlobalSprite(back, "IconSlot");
            // Selecting Back hides the targeting cursors and deselects enemies, so no target stays
            // highlighted while the cursor rests on it.
            backData.onSelect = (data) =>
            {
                itemWindow.Load(data.item, context: CommonObjects.GetParty().ActiveChar());
                stockVitalsWindow.gameObject.SetActive(false);
                main.ui.ShowCursors(false);
                main.targeting.DeselectEnemies();
            };
            backData.onClick = (data) =>
            {
                // Cursor memory is restored before GoBack, so the previous menu reopens at the
                // saved position.
                listControl.RestoreCursorMemory();
                listControl.RestoreCursorMemory();
                main.GoBack();
            };
            backData.animBoolParam = back.LookupValue("AnimBoolParameter");
            backData.onClickSound = back.LookupValue("OnClickSound");
            return backData;
        }

        /// <summary>
        /// Used for mods and beats: shows the item details for the active character and hides the
        /// stock window.
        /// </summary>
        public void OnSelectMod(TurnMenuItem.Data data)
        {
            itemWindow.Load(data.item, context: CommonObjects.GetParty().ActiveChar());
            stockVitalsWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Refreshes the stock text before showing the window, so the displayed stock matches the
        /// party's current value.
        /// </summary>
        public void OnSelectMerch(TurnMenuItem.Data data)
        {
            UpdateStockVitals();
            stockVitalsWindow.gameObject.SetActive(true);
            itemWindow.Load(data.item, context: CommonObjects.GetParty().ActiveChar());
        }

        public void AnimateSelect(bool select)
        {
            anim.SetBool("SkillSelect", select);
        }
    }
}
