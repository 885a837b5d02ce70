/*
 * Shows the treasure popup and grants its contents. A treasure item with no TreasureSlot is a
 * money treasure: its TreasureMoney amount is shown as a made-up item with localized text and the
 * bops icon, then added to the party. Otherwise the slotted item is loaded into the item window
 * with its item type's tutorial text and added to the inventory. ObtainTreasure grants the same
 * reward without any UI, and Hide closes the popup and messages the dialogue sequencer.
 */
using Core;
using Global.UI;
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace Field
{
    public class TreasureUI : MonoBehaviour
    {
        public ItemWindow itemWindow;
        public TextMeshProUGUI tutorialText;
        public Sprite bopsIcon;
        public GameObject window;
        [SerializeField] StealFocus continueButton;
        [SerializeField] int moneyTutorialTextEntriesCount;
        Party party;

        void Awake()
        {
            party = CommonObjects.GetParty();
        }

        public void Show(Item treasureItem)
        {
            // The continue button stays disabled until FocusContinueAfterDelay enables it one
            // second later, so it cannot close the window during that second.
            continueButton.enabled = false;
            window.SetActive(true);
            StartCoroutine(FocusContinueAfterDelay());

            // get the treasure slot
            Item treasureSlot = DialogueManager.MasterDatabase.GetSlot(treasureItem, "TreasureSlot");
            if (treasureSlot == null)
            {
                // make fake money item.
                var globalStrings = CommonObjects.GetGlobal().gameStrings;
                UIHelper.SetText(itemWindow.gearType, globalStrings.LookupString("CoreStrings", "Bops"));

                int money = treasureItem.LookupInt("TreasureMoney");
                // The amount is the single argument for both localized strings, so the effect text
                // and the name show the same number.
                List<object> args = new List<object> { money };
                string moneyEffectText = LocalizationSettings.StringDatabase.GetLocalizedString(
                    "TreasureStrings",
                    "MoneyEffectText",
                    args
                );

                string moneyItemName = LocalizationSettings.StringDatabase.GetLocalizedString(
                    "TreasureStrings",
                    "MoneyItemName",
                    args
                );

                UIHelper.SetText(itemWindow.effectText, moneyEffectText);
                UIHelper.SetText(itemWindow.gearName, moneyItemName);
                UIHelper.SetText(tutorialText, globalStrings.LookupString("TreasureStrings", "MoneyTutorial"));
                itemWindow.gearIcon.sprite = bopsIcon;
                itemWindow.HideAllWindows();
                // Money is added as soon as the popup is filled, not when it is closed.
                party.ChangeMoney(money);
            }
            else ShowItem(treasureSlot);
        }

        public void ShowItem(Item treasureSlot)
        {
            continueButton.enabled = false;
            window.SetActive(true);
            StartCoroutine(FocusContinueAfterDelay());

            // Load item window.
            itemWindow.Load(treasureSlot);
            // Print item's tutorial text.
            Item itemTypeSlot = DialogueManager.MasterDatabase.GetSlot(treasureSlot, "ItemTypeSlot");
            // The tutorial key comes from the item's ItemTypeSlot, so every item of one type shows
            // the same tutorial text.
            string tutorialTextEntry = CommonObjects.GetGlobal().gameStrings.LookupString(
                "TreasureStrings",
                itemTypeSlot.LookupValue("TutorialTextGameString")
            );
            UIHelper.SetText(tutorialText, tutorialTextEntry);

            // add item to players inventory
            CoreHelper.AddItem(treasureSlot);
        }

        IEnumerator FocusContinueAfterDelay()
        {
            yield return new WaitForSeconds(1f);
            continueButton.enabled = true;
        }

        public void ObtainTreasure(Item treasureItem)
        {
            Item treasureSlot = DialogueManager.MasterDatabase.GetSlot(treasureItem, "TreasureSlot");
            if (treasureSlot == null)
            {
                // make fake money item.
                int money = treasureItem.LookupInt("TreasureMoney");
                party.ChangeMoney(money);
            }
            else CoreHelper.AddItem(treasureSlot);
        }

        public void Hide()
        {
            // exit treasure stuff
            Sequencer.Message("ExitTreasure");
            continueButton.enabled = false;
            // Clearing the selection keeps UI focus off the button that is about to be hidden.
            UIHelper.SelectObject(null);
            window.SetActive(false);
        }
    }
}
