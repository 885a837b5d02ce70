/*
 * Runs a shop screen where owned beats are upgraded into the item stored in their "UpgradedBeat"
 * slot. Show opens the window and fills the shop name, money and welcome line from the shop item
 * fetched in Awake. It also loads the inventory's beat booster list and keeps the returned entry
 * as the cursor memory. LoadItem previews a hovered beat beside its upgrade. ClickItem checks
 * ownership, upgrade and funds before opening the confirm window, and BoostCurrentItem then spends
 * the money and swaps the inventory item. currentBeat and boostedBeat are shared, so
 * BoostCurrentItem acts on whatever pair LoadItem or ClickItem stored last.
 */
using Core;
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Field.UI
{
    /// <summary>
    /// The Animator on this object is the shop's state machine, driven by the ShopEnter,
    /// ConfirmPurchase and PurchasedItem triggers.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class BoosterUI : MonoBehaviour
    {
        [SerializeField] private MenuAudio menuAudio;

        //window containers
        [SerializeField] private GameObject mainWindow;
        [SerializeField] private ItemWindow itemWindowCurrent;
        [SerializeField] private ItemWindow itemWindowUpgraded;
        [SerializeField] private TextMeshProUGUI shopName;
        [SerializeField] private TextMeshProTypewriterEffect ownerQuote;
        [SerializeField] private Image ownerPortrait;
        [SerializeField] private Image ownerQuoteBG;
        [SerializeField] private TextMeshProUGUI currentMoney;
        [SerializeField] private Animator purchaseContainer;
        [SerializeField] private MenuList shopMenuList;

        /// <summary>
        /// Holds both item windows. It is hidden for beats the inventory lacks, and its "Active"
        /// bool follows whether an upgrade exists.
        /// </summary>
        [SerializeField] private Animator boostWindows;

        [Header("Confirm Window")]
        [SerializeField] private GameObject confirmContainer;

        [SerializeField] private TextMeshProUGUI confirmItemName;
        [SerializeField] private TextMeshProUGUI confirmItemPrice;
        [SerializeField] private Image confirmItemIcon;
        [SerializeField] private GameObject confirmButton;

        /// <summary>
        /// BoostCurrentItem reloads the BoosterMenuItem on this object with the upgraded beat, and
        /// HideConfirmContainer returns selection to it.
        /// </summary>
        public GameObject MenuItemCursorMemory { get; set; }

        /// <summary>
        /// Assigned in Start, so the triggers used by Show, ClickItem and BoostCurrentItem need
        /// Start to have run.
        /// </summary>
        private Animator UIStateMachine;
        private Party party;
        private Item shopItem;
        private Item currentBeat;
        private Item boostedBeat;

        #region Unity Hooks

        private void Awake()
        {
            party = CommonObjects.GetParty();
            // A fixed database entry whose DisplayName and ShopDialogue fields feed Show and
            // LoadShopDialogue.
            shopItem = DialogueManager.MasterDatabase.GetItem("[Shop] MODPOD666-X");
        }

        private void Start()
        {
            UIStateMachine = GetComponent<Animator>();
        }

        #endregion Unity Hooks

        public void Show()
        {
            mainWindow.SetActive(true);

            UIHelper.SetText(shopName, shopItem.LookupValue("DisplayName"));

            RefreshMoney();

            LoadShopDialogue(Consts.ShopDialogueEntries.WelcomeDialogue);
            UIStateMachine.SetTrigger("ShopEnter");

            var invItems = CommonObjects.GetInventory().GetBeatBoosterList();
            // The list entry returned by Load becomes the cursor memory used after a purchase.
            MenuItemCursorMemory = shopMenuList.Load(invItems);
        }

        public void Hide()
        {
            mainWindow.gameObject.SetActive(false);
            // Clearing the entries makes the next Show rebuild the list from the current
            // inventory. The "ExitShop" message goes to any sequence waiting on it.
            GameObjectHelper.ClearChildren(shopMenuList.gameObject);
            Sequencer.Message("ExitShop");
        }

        public void LoadShopDialogue(Consts.ShopDialogueEntries entryIndex)
        {
            var shopDialogue = shopItem.LookupValue("ShopDialogue");
            var convo = DialogueManager.MasterDatabase.GetConversation(shopDialogue);
            // The enum value is cast to an int and picks a linked entry by position, so the enum
            // order must match the order of the conversation's links.
            var entry = convo.GetLinkedDialogueEntryByIndex((int)entryIndex);

            ownerQuote.PlayText(entry.DialogueText);

            var actor = DialogueManager.MasterDatabase.GetActor(entry.ActorID);
            ownerPortrait.sprite = actor.GetPortraitSprite();

            // The quote text and its background are tinted from the speaking actor's
            // PanelTextColor and PanelColor fields.
            ownerQuote.GetComponent<TextMeshProUGUI>().color =
                actor.LookupValue("PanelTextColor").ToColor();
            ownerQuoteBG.color = actor.LookupValue("PanelColor").ToColor();
        }

        public void RefreshMoney()
        {
            currentMoney.SetText(party.GetMoneyText());
        }

        public void LoadItem(Item curr)
        {
            currentBeat = curr;
            boostedBeat = DialogueManager.MasterDatabase.GetSlot(curr, "UpgradedBeat");

            // A beat that is not in the inventory gets no preview at all.
            if (!CommonObjects.GetInventory().HasItem(currentBeat.Name))
            {
                boostWindows.gameObject.SetActive(false);
                return;
            }

            boostWindows.gameObject.SetActive(true);

            boostWindows.SetBool("Active", boostedBeat != null);

            itemWindowCurrent.Load(currentBeat, null);

            if (boostedBeat != null)
            {
                itemWindowUpgraded.Load(boostedBeat, null);

                // The confirm window is filled here from the current window's icon and name and
                // the upgrade's price, so it is ready before ClickItem opens it.
                confirmItemIcon.sprite = itemWindowCurrent.gearIcon.sprite;
                UIHelper.SetText(confirmItemName, itemWindowCurrent.gearName.text);
                UIHelper.SetText(confirmItemPrice, boostedBeat.LookupValue("Price").GetMoneyText());

                var price = boostedBeat.LookupInt("Price");
                // Purchasable or NonPurchasable is played only when an upgrade exists. Otherwise
                // the purchase container keeps whatever state it was last in.
                if (party.EnoughMoney(price))
                {
                    purchaseContainer.Play("Purchasable");
                }
                else
                {
                    purchaseContainer.Play("NonPurchasable");
                }
            }
        }

        /// <summary>
        /// Checks run in order: an unowned beat shows the undiscovered line, a missing upgrade
        /// shows sold out, and too little money shows insufficient, each with the fail sound. Only
        /// a beat that passes all three opens the confirm window.
        /// </summary>
        public void ClickItem(Item item)
        {
            currentBeat = item;
            boostedBeat = DialogueManager.MasterDatabase.GetSlot(currentBeat, "UpgradedBeat");

            if (!CommonObjects.GetInventory().HasItem(currentBeat.Name))
            {
                LoadShopDialogue(Consts.ShopDialogueEntries.UndiscoveredDialogue);
                CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.failSound);
                return;
            }

            //if the boosted beat is null, it means theres no upgrade for this beat.
            if (boostedBeat == null)
            {
                LoadShopDialogue(Consts.ShopDialogueEntries.SoldOutDialogue);
                CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.failSound);
                return;
            }

            var price = boostedBeat.LookupInt("Price");
            if (party.EnoughMoney(price))
            {
                confirmContainer.SetActive(true);
                // Moves input focus onto the confirm button so the purchase can be answered right
                // away.
                UIHelper.SelectObject(confirmButton);
                UIStateMachine.SetTrigger("ConfirmPurchase");
                LoadShopDialogue(Consts.ShopDialogueEntries.ChooseItemDialogue);
                CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.confirmSound);
            }
            else
            {
                LoadShopDialogue(Consts.ShopDialogueEntries.InsufficientDialogue);
                CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.failSound);
            }
        }

        public void BoostCurrentItem()
        {
            // The inventory entry is swapped by name, then the upgrade's price is taken from the
            // party.
            CommonObjects.GetInventory().ReplaceItem(currentBeat.Name, boostedBeat.Name);

            var boostPrice = boostedBeat.LookupInt("Price");

            // For a Price of 300 this calls ChangeMoney(-300), and RefreshMoney then shows the
            // reduced total.
            party.ChangeMoney(-boostPrice);

            RefreshMoney();

            var invItem = new OutputItem(boostedBeat);
            // The remembered list entry is reloaded with the upgraded beat, so the list reflects
            // the purchase without being rebuilt.
            Logging.GetComponent<BoosterMenuItem>(MenuItemCursorMemory).Load(invItem);

            CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.beatBoostSound);
            LoadShopDialogue(Consts.ShopDialogueEntries.PurchasedDialogue);
            UIStateMachine.SetTrigger("PurchasedItem");
        }

        public void HideConfirmContainer()
        {
            // Closing the confirm window returns selection to the remembered list entry.
            confirmContainer.SetActive(false);
            UIHelper.SelectObject(MenuItemCursorMemory);
        }
    }
}
