/*
 * Runs the merch screen of the main menu. PopUp builds the tabs from the inventory, and Show
 * refreshes stock and selection. Choosing merch goes through CanUseMerch, then to picking one
 * character or the whole party; there the item's Action slot goes through the damage calculator
 * and its stock cost is deducted. Screen changes are made with triggers on the MainMenuUI
 * Animator. UpdateRoot must be polled while the root view is active: it cycles tabs on the swap
 * buttons and otherwise handles the tea-party key item, which restores the party's full life for a
 * stock cost.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using ArticyEnums;

using Global.UI;
using Core;
using Audio;

namespace Field.UI
{
    [RequireComponent(typeof(MainMenuUI))]
    public class MerchUI : MonoBehaviour
    {
        [SerializeField] private GameObject merchWindow = null;
        [SerializeField] private MenuList merchList = null;
        [SerializeField] private ItemWindow itemWindow = null;
        [SerializeField] private List<CharacterPanel> chooseCharPanels = null;
        public TextMeshProUGUI currentStockText = null;
        [SerializeField] private Animator useButton = null;
        [SerializeField] private Animator barryTeaPartyButton = null;
        [SerializeField] private TextMeshProUGUI barryStockCostText = null;

        [SerializeField] private TextMeshProUGUI barryPopupStockCostText = null;
        [SerializeField] private GameObject barryPopupContainer = null;
        [SerializeField] private GameObject barryConfirmButton = null;

        // Tab Area
        [SerializeField] private GameObject tabsContainer = null;
        [SerializeField] private Animator allMerchTab = null;
        [SerializeField] private Animator combatTab = null;
        [SerializeField] private Animator keyItemsTab = null;
        [SerializeField] private GameObject partyMerchFakeButton = null;
        /// <summary>
        /// Set by ClickMerch and read by ChooseCharacter, ClickCharacter and ClickParty, so
        /// ClickMerch has to run before them.
        /// </summary>
        public Item ChosenMerch { get; set; }
        /// <summary>
        /// When null, SelectCursorMemory selects the first list entry.
        /// </summary>
        public GameObject MerchListCursorMemory { get; set; }
        public FMODSoundEvents fmodPlayer { get; private set; }

        MainMenuUI main;
        Party party;
        Inventory inventory;
        StatDamageCalculator damCalc;
        //For the keyboard inputs
        private Player input = null;
        /// <summary>
        /// Reused on each update, so the cost text is rebuilt without creating a new string each
        /// poll.
        /// </summary>
        private StringBuilder teaPartyStockCostText;
        /// <summary>
        /// Built by PopUp. It holds only tabs that have merch, plus the all-merch tab, which is
        /// kept even when empty.
        /// </summary>
        private List<(Animator tab, List<Item> merch)> tabs;
        /// <summary>
        /// Index into tabs, which may hold fewer than the three possible tabs.
        /// </summary>
        private int tabIndex;

        private void Awake() {
            main = GetComponent<MainMenuUI>();
            party = CommonObjects.GetParty();
            damCalc = CommonObjects.GetDamageCalc();
            fmodPlayer = CommonObjects.GetFMODSoundEvents();
            inventory = CommonObjects.GetInventory();
            MerchListCursorMemory = null;
            input = ReInput.players.GetPlayer(0);
            teaPartyStockCostText = new StringBuilder();
        }

        public void PopUp() {
            chooseCharPanels.ForEach(p => p.LoadCharacter());
            main.UIStateMachine.SetTrigger("MerchButton");

            // The combat tab holds merch that is not FieldUsable; key items come from a separate
            // inventory list.
            List<(Animator tab, List<Item> merch)> allTabs = new List<(Animator tab, List<Item> merch)> {
                (allMerchTab, inventory.GetAllMerch()),
                (combatTab, inventory.GetAllMerch().Where(merch => !merch.LookupBool("FieldUsable")).ToList()),
                (keyItemsTab, inventory.GetKeyItems())
            };
            // Empty tabs are hidden. For example, with no key items only the all-merch and combat
            // tabs are shown.
            allTabs.ForEach(tab => tab.tab.gameObject.SetActive(tab.merch.Count > 0));
            // All-merch stays in the list even when empty, so tabs always has at least one entry
            // and tabIndex 0 is always valid.
            tabs = allTabs.Where(tab => tab.merch.Count > 0 || tab.tab == allMerchTab).ToList();

            // The tab strip appears only when there are at least two tabs to switch between.
            tabsContainer.SetActive(tabs.Count > 1);

            tabIndex = 0;
            SelectTab();
        }

        public void Show() {
            barryPopupContainer.SetActive(false);
            main.UpdateCurrentStock();
            HandleMenuItems();
            SelectCursorMemory();
            StartCoroutine(ShowWindowAfterOneFrame());
        }

        /// <summary>
        /// Each entry is active only when it is FieldUsable and current stock covers its StockCost;
        /// this is the same test as CanUseMerch.
        /// </summary>
        private void HandleMenuItems() {
            MerchMenuItem[] menuItems = merchList.GetComponentsInChildren<MerchMenuItem>();
            foreach (MerchMenuItem item in menuItems) {
                bool isFieldUsable = item.merch.LookupBool("FieldUsable");
                int cost = item.merch.LookupInt("StockCost");
                bool canAfford = party.GetCurrentStock() >= cost;
                item.Activate(canAfford && isFieldUsable);
            }
        }

        IEnumerator ShowWindowAfterOneFrame() {
            yield return new WaitForEndOfFrame();
            merchWindow.SetActive(true);
        }

        // Memory
        private void SelectCursorMemory() {
            // An empty list selects nothing; otherwise the remembered entry is selected, or the
            // first entry if none is remembered.
            if (merchList.transform.childCount > 0) {
                UIHelper.SelectObject(MerchListCursorMemory == null
                    ? merchList.transform.GetChild(0).gameObject
                    : MerchListCursorMemory);
            } else {
                UIHelper.SelectObject(null);
            }
        }

        public void Hide() {
            merchWindow.SetActive(false);
        }
        public void DeselectAllPanels() {
            // Calls the deselect handler directly on each panel, clearing the highlights set by
            // the Party case in ChooseCharacter.
            chooseCharPanels.ForEach(panel => panel.GetComponent<SelectableItem>().OnDeselect(null));
        }
        public void ChooseCharacter() {
            Item usage = DialogueManager.MasterDatabase.GetSlot(ChosenMerch, "Action");
            // Targeting decides the selection. Party highlights all panels and focuses
            // partyMerchFakeButton in place of a panel; Self, Dead and SingleAlly start on the
            // first panel; Single and All change nothing.
            switch (usage.GetUsageTargeting()) {
                case UsageTargeting.Party:
                    chooseCharPanels.ForEach(panel => panel.GetComponent<SelectableItem>().OnSelect(null));
                    UIHelper.SelectObject(partyMerchFakeButton);
                    break;
                case UsageTargeting.Self:
                case UsageTargeting.Dead:
                case UsageTargeting.SingleAlly:
                    UIHelper.SelectObject(chooseCharPanels[0].gameObject);
                    break;
                case UsageTargeting.Single:
                case UsageTargeting.All:
                default:
                    break;
            }
        }
        public void SelectMerch(Item merch) {
            itemWindow.Load(merch);
            // The bool is set at once and again after two end-of-frame waits in
            // ActivateAfterDelay. The final value therefore matches this merch even if the bool is
            // written during those frames.
            useButton.SetBool("Active", CanUseMerch(merch)); 
            StartCoroutine(ActivateAfterDelay(CanUseMerch(merch)));
        }
        IEnumerator ActivateAfterDelay(bool activate) {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            useButton.SetBool("Active", activate);
        }
        public void ClickMerch(Item merch) {
            // Usable merch is stored and the state machine moves to character choice; otherwise
            // only the fail sound plays and nothing changes.
            if (CanUseMerch(merch)) {
                ChosenMerch = merch;
                main.UIStateMachine.SetTrigger("ChooseCharacter");
                main.fmodPlayer.PlayEvent(main.menuAudio.confirmSound);
            } else {
                main.fmodPlayer.PlayEvent(main.menuAudio.failSound);
            }
        }
        public bool CanUseMerch(Item merch) {
            int cost = merch.LookupInt("StockCost");
            // Both conditions are needed. For example, cost 3 with stock 5 still fails if
            // FieldUsable is false.
            return party.GetCurrentStock() >= cost && merch.LookupBool("FieldUsable");
        }
        public void ClickCharacter(Combatant comb) {
            Item usage = DialogueManager.MasterDatabase.GetSlot(ChosenMerch, "Action");
            FormulaApplication usageType = usage.GetFormulaApplication();
            bool skip = false;
            // Life and Hype items are refused on a target already full in that resource; other
            // application types are never refused here.
            switch (usageType) {
                case FormulaApplication.Life:
                    if (comb.IsFullLife()) skip = true;
                    break;
                case FormulaApplication.Hype:
                    if (comb.IsFullHype()) skip = true;
                    break;
            }
            if (skip) fmodPlayer.PlayEvent(main.menuAudio.failSound);

            else {
                // Performer and target are the same combatant, and both the damage cap and the
                // damage numbers are turned on.
                var formulaArgs = new FormulaArgs {
                    performer = comb,
                    target = comb,
                    action = usage,
                    typeName = ItemType.Merch,
                    applyDamageCap = true,
                    showDamageNumbers = true
                };
                // The computed value is truncated to an int before it is applied, so 12.9 applies
                // 12. usageType tells ApplyDamage which resource to change.
                float damage = damCalc.ComputeDamage(formulaArgs);
                CommonObjects.GetDamageCalc().ApplyDamage((int)damage, comb, usageType);
                // Stock is spent only on this success path, after the effect has been applied.
                int cost = ChosenMerch.LookupInt("StockCost");
                party.ChangeStock(-cost);

                main.UpdateCurrentStock();
                chooseCharPanels.ForEach(p => p.UpdateCharacter());

                fmodPlayer.PlayEvent(main.menuAudio.merchUseSound);

                main.UIStateMachine.SetTrigger("MerchRoot");
            }
        }
        public void ClickParty() {
            Item usage = DialogueManager.MasterDatabase.GetSlot(ChosenMerch, "Action");
            FormulaApplication usageType = usage.GetFormulaApplication();
            bool skip = false;
            switch (usageType) {
                case FormulaApplication.Life:
                    // Refused only when every member is full; if any member is below full, the
                    // whole party receives the item.
                    if (party.IsAllFullLife()) skip = true;
                    break;
                case FormulaApplication.Hype:
                    if (party.IsAllFullHype()) skip = true;
                    break;
            }
            if (skip) fmodPlayer.PlayEvent(main.menuAudio.failSound);

            else {
                // Each member gets a separately computed effect, but the stock cost below is
                // charged once for the whole party.
                foreach (PartyCharacter character in party.Chars) {
                    var formulaArgs = new FormulaArgs {
                        performer = character.CombatantRef,
                        target = character.CombatantRef,
                        action = usage,
                        typeName = ItemType.Merch,
                        applyDamageCap = true,
                        showDamageNumbers = true
                    };
                    float damage = damCalc.ComputeDamage(formulaArgs);
                    CommonObjects.GetDamageCalc().ApplyDamage((int)damage, character.CombatantRef, usageType);
                }
                int cost = ChosenMerch.LookupInt("StockCost");
                party.ChangeStock(-cost);
                main.UpdateCurrentStock();
                chooseCharPanels.ForEach(p => p.UpdateCharacter());

                fmodPlayer.PlayEvent(main.menuAudio.merchUseSound);

                main.UIStateMachine.SetTrigger("MerchRoot");
            }
        }

        /// <summary>
        /// Clears Selected on every other visible tab and marks the current tab only while the
        /// strip is shown. It then reloads the list with that tab's merch and applies the
        /// activation rules again.
        /// </summary>
        private void SelectTab() {
            for(int i = 0; i < tabs.Count; i++) {
                if(i != tabIndex && tabs[i].tab.gameObject.activeInHierarchy) {
                    tabs[i].tab.SetBool("Selected", false);
                }
            }
            if(tabsContainer.activeInHierarchy) {
                tabs[tabIndex].tab.SetBool("Selected", true);
            }
            main.fmodPlayer.PlayEvent(main.menuAudio.menuSound);
            merchList.Load(tabs[tabIndex].merch);
            HandleMenuItems();
        }

        public void UpdateRoot() {
            bool hasMultipleTabs = tabs.Count > 1;
            if(hasMultipleTabs && input.GetButtonDown("SwapLeft")) {
                // Adding tabs.Count before the modulo keeps the index from going negative: with 3
                // tabs, index 0 moves to (0 - 1 + 3) % 3 = 2.
                tabIndex = (tabIndex - 1 + tabs.Count) % tabs.Count;
                SelectTab();
            } else if(hasMultipleTabs && input.GetButtonDown("SwapRight")) {
                // Wraps forward: with 3 tabs, index 2 moves to 0.
                tabIndex = (tabIndex + 1) % tabs.Count;
                SelectTab();
            } else {
                // Tea-party input is checked only when no tab switch happened on this poll.
                UpdateTeaParty();
            }
        }
        public void UpdateTeaParty() {
            // barry buttons stuff
            bool hasBarry = inventory.HasItem("[Key Merch] Barry's Tea Party");
            // The button is shown only while the key item is owned.
            barryTeaPartyButton.gameObject.SetActive(hasBarry);
            if (hasBarry) {
                int stockCost = party.BarrysTeaPartyStockCost();
                teaPartyStockCostText.Clear();
                teaPartyStockCostText.Append(stockCost);
                barryStockCostText.SetText(teaPartyStockCostText);
                barryPopupStockCostText.SetText(teaPartyStockCostText);
                // Affording the tea party needs enough stock and at least one member below full
                // life.
                bool canAfford = party.GetCurrentStock() >= stockCost && !party.IsAllFullLife();
                barryTeaPartyButton.SetBool("Active", canAfford);

                // Pressing the button when it cannot be afforded plays only the fail sound.
                // Otherwise the confirm popup opens, the state machine moves to its state and the
                // confirm button is selected.
                if (input.GetButtonDown("FieldAbility")) {
                    if (canAfford) {
                        main.fmodPlayer.PlayEvent(main.menuAudio.confirmSound);
                        barryPopupContainer.SetActive(true);
                        main.UIStateMachine.SetTrigger("BarrysTeaParty");
                        StartCoroutine(UIHelper.ActivateThenSelect(barryConfirmButton));
                    } else {
                        main.fmodPlayer.PlayEvent(main.menuAudio.failSound);
                    }
                }
            }
        }

        public void BarryTeaPartyConfirm() {
            // The cost is looked up again when confirming, from the same BarrysTeaPartyStockCost
            // the popup text used.
            int stockCost = party.BarrysTeaPartyStockCost();
            party.ChangeStock(-stockCost);
            party.FullRestoreLife();
            main.UpdateCurrentStock();
            chooseCharPanels.ForEach(p => p.UpdateCharacter());
            fmodPlayer.PlayEvent(main.menuAudio.merchUseSound);
            main.UIStateMachine.SetTrigger("MerchRoot");
        }
    }
}
