/*
 * Drives the shop screen. Show stores the shop item, fills the name and sale list from the
 * dialogue database, shows the money and the welcome line, and then fires ShopEnter on this
 * object's Animator. LoadItem fills the item window and picks the purchasable and display
 * animations. ClickItem either opens the confirm box and remembers the item, or plays a refusal
 * line and a fail sound; PurchaseCurrentItem then buys the remembered item. ShopsConfirmMenu and
 * ShopsMenuRoot call its LoadShopDialogue, HideConfirmContainer and Hide, and every method that
 * speaks needs Show to have set the shop item first.
 */
using Field.AI;
using FMODUnity;

namespace Field.UI
{
    using ArticyEnums;
    using Audio;
    using Core;
    using Global.UI;
    using PixelCrushers.DialogueSystem;
    using UnityEngine;
    using UnityEngine.UI;


    // Handles all the UI functions for the shop menu
    [RequireComponent(typeof(Animator))]
    public class ShopsMenuUI : MonoBehaviour
    {
        /// <summary>
        /// Supplies the failSound and purchaseSound that are played through the FMOD sound events.
        /// </summary>
        public MenuAudio menuAudio;
        
        // UI
        public Animator shopWindow;
        /// <summary>
        /// Loaded by LoadItem, which then copies its icon and gear name into the confirm box.
        /// </summary>
        public ItemWindow itemWindow;
        public TMPro.TextMeshProUGUI shopName;
        
        /// <summary>
        /// Typewriter text for the owner's line. Its TextMeshPro colour is reset for each speaking
        /// actor.
        /// </summary>
        public TextMeshProTypewriterEffect ownerQuote;
        public Image ownerPortrait;
        public Image ownerQuoteBG;
        /// <summary>
        /// Shown when the loaded item reports HasItem, which this class treats as sold out.
        /// </summary>
        public GameObject currentItemSoldOut;

        // Your Money
        public TMPro.TextMeshProUGUI currentMoney;

        // Purchase Container
        public Animator purchaseContainer;
        /// <summary>
        /// Filled from the shop's SaleItems strip in Show; its child objects are cleared in Hide.
        /// </summary>
        public MenuList shopMenuList;

        [Header("Confirm Window")]
        public GameObject confirmContainer;
        public TMPro.TextMeshProUGUI confirmItemName;
        public TMPro.TextMeshProUGUI confirmItemPrice;
        public Image confirmItemIcon;
        /// <summary>
        /// Selected when the confirm box opens, so that input starts on the buy button.
        /// </summary>
        public GameObject purchaseButton;

        /// <summary>
        /// Taken from the required Animator in Start. Show, ClickItem and PurchaseCurrentItem fire
        /// triggers on it, so they must not run before Start.
        /// </summary>
        Animator UIStateMachine;
        
        Party party;
        GameObject menuItemCursorMemory;
        /// <summary>
        /// Set from outside this class; HideConfirmContainer reselects it when the confirm box
        /// closes.
        /// </summary>
        public GameObject MenuItemCursorMemory { get => menuItemCursorMemory; set => menuItemCursorMemory = value; }

        /// <summary>
        /// The shop entity passed to Show. LoadShopDialogue reads its ShopDialogue field, so this
        /// must be set first.
        /// </summary>
        Item currentShopItem;
        /// <summary>
        /// Set only by a successful ClickItem and read by PurchaseCurrentItem. It stays set after a
        /// purchase until the next successful click replaces it.
        /// </summary>
        Item currentSaleItem;
        
        void Awake()
        {
            party = CommonObjects.GetParty();
        }

        void Start()
        {
            UIStateMachine = GetComponent<Animator>();
        }
        
        public void Show(Item shopItem)
        {
            // populate our shopName
            shopWindow.gameObject.SetActive(true);
            currentShopItem = shopItem;

            UIHelper.SetText(shopName, shopItem.LookupValue("DisplayName"));

            // The sale list is a strip field named SaleItems, looked up with the shop item's name
            // and handed to the menu list to build its entries.
            var saleItemEntry = DialogueManager.MasterDatabase.GetStrip(shopItem.Name, "SaleItems");
            shopMenuList.Load(saleItemEntry);
            
            RefreshMoney();
            
            // owner dialogue
            LoadShopDialogue(Consts.ShopDialogueEntries.WelcomeDialogue);
            
            // Fired last, once the name, list, money and welcome line are all in place.
            UIStateMachine.SetTrigger("ShopEnter");
        }

        public void Hide()
        {
            shopWindow.gameObject.SetActive(false);
            GameObjectHelper.ClearChildren(shopMenuList.gameObject);

            // EndConversation wipes the sequence queue so we can still queue up a post-shop sequence
            Sequencer.Message("ExitShop");
        }

        public void LoadShopDialogue(Consts.ShopDialogueEntries entryIndex)
        {
            // get the owner conversation for this shop
            var shopDialogue = currentShopItem.LookupValue("ShopDialogue");
            // The enum value is cast to int and used as an index into the links of the owner's
            // conversation, so each entry's value must match a link position.
            var dialogueEntry = DialogueManager.MasterDatabase.GetConversation(shopDialogue).GetLinkedDialogueEntryByIndex((int)entryIndex);
            
            ownerQuote.PlayText(dialogueEntry.DialogueText);

            var actor = DialogueManager.MasterDatabase.GetActor(dialogueEntry.ActorID);
            ownerPortrait.sprite = actor.GetPortraitSprite();
            // The text and panel colours come from string fields on the speaking actor, converted
            // with ToColor, so each actor needs PanelTextColor and PanelColor.
            ownerQuote.GetComponent<TMPro.TextMeshProUGUI>().color = actor.LookupValue("PanelTextColor").ToColor();
            ownerQuoteBG.color = actor.LookupValue("PanelColor").ToColor();
        }
        
        public void RefreshMoney()
        {
            currentMoney.SetText(party.GetMoneyText());
        }
        
        public void LoadItem(Item item)
        {
            // populate our item window and enable the equip window
            itemWindow.Load(item, null);

            confirmItemIcon.sprite = itemWindow.gearIcon.sprite;
            UIHelper.SetText(confirmItemName, itemWindow.gearName.text);
            // The displayed price is the raw Price field formatted as money, while the
            // affordability check below reads the same field as an int.
            UIHelper.SetText(confirmItemPrice, item.LookupValue("Price").GetMoneyText());
            
            var soldOut = item.HasItem();
            currentItemSoldOut.SetActive(soldOut);
            var price = item.LookupInt("Price");

            // Both conditions must hold for Purchasable. A sold-out item plays NonPurchasable even
            // when the party can afford it.
            if (party.EnoughMoney(price) && !soldOut)
            {
                purchaseContainer.Play("Purchasable");
            }
            else
            {
                purchaseContainer.Play("NonPurchasable");
            }
            
            // Item types other than these four leave the shop window's display animation
            // unchanged.
            switch (item.GetItemType())
            {
                case ItemType.Mod:
                    shopWindow.Play("DisplayMod");
                    break;

                case ItemType.Stock:
                    shopWindow.Play("DisplayStock");
                    break;

                case ItemType.Patch:
                    shopWindow.Play("DisplayPatch");
                    break;
                
                case ItemType.Merch:
                    shopWindow.Play("DisplayMerch");
                    break;
            }
        }

        public void ClickItem(Item item)
        {
            var price = item.LookupInt("Price");
            var enough = party.EnoughMoney(price);
            var soldOut = item.HasItem();

            // only throw up the confirmation modal if:
            // we have enough money
            // there are enough remaining items of the type in the shop
            if (enough && !soldOut)
            {
                // Remembered so that PurchaseCurrentItem buys this item once the player confirms.
                currentSaleItem = item;
                
                confirmContainer.SetActive(true);
                UIHelper.SelectObject(purchaseButton);
                UIStateMachine.SetTrigger("ConfirmPurchase");
                
                LoadShopDialogue(Consts.ShopDialogueEntries.ChooseItemDialogue);
            }
            // otherwise, play some "sorry" audio and visual feedback 
            else
            {
                // This branch runs when either check fails. Sold out is tested first, so a
                // sold-out item the party also cannot afford gets only the sold-out line.
                if (soldOut)
                {
                    LoadShopDialogue(Consts.ShopDialogueEntries.SoldOutDialogue);
                    CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.failSound);
                }
                else if (!enough && !soldOut)
                {
                    LoadShopDialogue(Consts.ShopDialogueEntries.InsufficientDialogue);
                    CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.failSound);
                }

            }
        }

        /// <summary>
        /// Relies on the money and sold-out checks already made in ClickItem; it adds the item,
        /// charges its Price, refreshes the money text, fires PurchasedItem and plays the purchase
        /// sound and line.
        /// </summary>
        public void PurchaseCurrentItem()
        {
            currentSaleItem.AddItem();
            
            var price = currentSaleItem.LookupInt("Price");
            
            // The price is subtracted by passing its negative, so a Price of 300 calls
            // ChangeMoney(-300).
            party.ChangeMoney(-price);
            RefreshMoney();
      
            UIStateMachine.SetTrigger("PurchasedItem");
            
            CommonObjects.GetFMODSoundEvents().PlayEvent(menuAudio.purchaseSound);

            LoadShopDialogue(Consts.ShopDialogueEntries.PurchasedDialogue);
        }

        /// <summary>
        /// ShopsConfirmMenu calls this when its state exits, so the selection goes back to the
        /// remembered menu entry.
        /// </summary>
        public void HideConfirmContainer()
        {
            confirmContainer.SetActive(false);
            UIHelper.SelectObject(MenuItemCursorMemory);
        }
    }
}
