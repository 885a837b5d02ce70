/*
 * Fills a gear detail panel from a dialogue-database item record. Load hides the whole panel when
 * the inventory reports the item as empty. Otherwise it reads the item's type slot and writes the
 * common name, type label, effect, flavor and icon fields. It then turns on only the sections that
 * fit the type: damage type for Mod and Merch; hype, class, eligible character and glam for Mod;
 * stock cost and artwork for Merch; and the beat panel for Beat. A GearInfo value gathers which
 * optional sections to show, so their containers are switched together at the end.
 */
using System;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.UI;
using TMPro;
using Core;
using Field.UI;

namespace Global.UI{
    public class ItemWindow : MonoBehaviour{
        public TextMeshProUGUI gearType;
        public TextMeshProUGUI gearName;
        public Image gearIcon;
        public TextMeshProUGUI effectText;
        [SerializeField] private TextMeshProUGUI flavorText;
        [SerializeField] private GameObject flavorTextContainer;
        [SerializeField] private Image modClassFill;

        [SerializeField] private TextMeshProUGUI modClassName;
        [SerializeField] private TextMeshProUGUI modHypeCost;
        [SerializeField] private GameObject modHypeContainer;

        [SerializeField] private GameObject eligibleCharContainer;
        [SerializeField] private Image modEligibleCharIcon;
        [SerializeField] private TextMeshProUGUI modEligibleCharName;

        [SerializeField] private GameObject damageTypeContainer;
        [SerializeField] private TextMeshProUGUI damageTypeName;
        [SerializeField] private Image damageTypeIcon;
        [SerializeField] private GameObject glamContainer;
        [SerializeField] private TextMeshProUGUI glamText;


        [SerializeField] private Image artwork;

        [SerializeField] private GameObject stockCostContainer;
        public TextMeshProUGUI stockCostText;

        public BarEffectWindow barWindow;
        [SerializeField] private BeatWindow beatWindow;

        /// <summary>
        /// Flags for the optional sections Load should show. Each starts false, is set true by the
        /// type switches, and is applied to the matching containers as the last step of Load.
        /// </summary>
        public struct GearInfo{
            public bool showGlam;
            public bool showDamageType;
            public bool showHype;
            public bool showStock;
        }

        /// <summary>
        /// Turns off every optional section but leaves the panel itself and its common name, type,
        /// effect and icon fields active. The bar window is cleared before it is deactivated, so it
        /// holds no earlier action if it is shown again without a new Load.
        /// </summary>
        public void HideAllWindows(){
            UIHelper.SetActive(flavorTextContainer, false);
            UIHelper.SetActive(modHypeContainer, false);
            UIHelper.SetActive(damageTypeContainer, false);
            UIHelper.SetActive(eligibleCharContainer, false);
            UIHelper.SetActive(glamContainer, false);
            UIHelper.SetActive(stockCostContainer, false);
            if(barWindow != null){
                barWindow.Clear();
                barWindow.gameObject.SetActive(false);
            }
            if(beatWindow != null){
                beatWindow.Hide();
            }
        }

        /// <summary>
        /// The context character adjusts the hype cost and glam shown; the merch list passes null.
        /// An item the inventory reports as null or empty deactivates the whole panel and returns
        /// before any field is written.
        /// </summary>
        public void Load(Item item, PartyCharacter context = null){
            if(CommonObjects.GetInventory().IsNullOrEmpty(item)){
                gameObject.SetActive(false); ////shouldn't happen
                return;
            }
            gameObject.SetActive(true);
            //load stuff and see what we don't need to show w/ GearInfo
            GearInfo g = new GearInfo();
            g.showGlam = false;
            g.showHype = false;
            g.showDamageType = false;
            g.showStock = false;

            // The beat panel is hidden up front so that it shows only when the type switch below
            // reaches Beat.
            if(beatWindow != null){
                beatWindow.Hide();
            }

            // The type slot supplies both the ItemType integer used by the switches and the game
            // string key for the type label.
            Asset typeSlot = (Asset)(DialogueManager.MasterDatabase.GetSlot(item, "ItemTypeSlot"));
            ArticyEnums.ItemType type = (ArticyEnums.ItemType)typeSlot.LookupInt("ItemType");
            GameStrings gameStrings = CommonObjects.GetGlobal().gameStrings;

            string gearTypeKey = typeSlot.LookupValue("DisplayNameGameString");
            string flavorStr = item.LookupValue("FlavorText");

            UIHelper.SetText(gearType, gameStrings.LookupString("CoreStrings", gearTypeKey));
            UIHelper.SetText(gearName, item.LookupValue("DisplayName"));
            UIHelper.SetText(effectText, item.LookupValue("EffectText"));
            UIHelper.SetText(flavorText, flavorStr);
            UIHelper.SetImageSprite(gearIcon, CommonObjects.GetGlobalSprite(item, "IconSlot"));
            // The flavor container is shown only for non-empty flavor text, so an item without
            // flavor leaves no blank box.
            UIHelper.SetActive(flavorTextContainer, !String.IsNullOrEmpty(flavorStr));

            // The action slot feeds the bar window for every type, and the switches below also
            // read damage type, glam and hit count from it.
            Item actionSlot = DialogueManager.MasterDatabase.GetSlot(item, "Action");
            if(barWindow != null){
                barWindow.Load(actionSlot);
            }

            // This container is set directly rather than through GearInfo, and it is on only for
            // Mods.
            if(eligibleCharContainer != null){
                eligibleCharContainer.SetActive(type == ArticyEnums.ItemType.Mod);
            }

            // Mod and Merch share the damage type section. Its name and icon come from the action
            // slot's damage type, not from the item itself.
            switch(type){
                case ArticyEnums.ItemType.Mod:
                case ArticyEnums.ItemType.Merch:
                    g.showDamageType = true;
                    Item damageTypeSlot = DialogueManager.MasterDatabase.GetSlot(actionSlot, "DamageTypeSlot");
                    UIHelper.SetText(damageTypeName, damageTypeSlot.LookupValue("DisplayName"));
                    UIHelper.SetImageSprite(damageTypeIcon, CommonObjects.GetGlobalSprite(damageTypeSlot, "IconSlot"));
                    break;
            }

            switch(type){
                case ArticyEnums.ItemType.Mod:
                    Item charSlot = DialogueManager.MasterDatabase.GetSlot(item, "EligibleCharacter");
                    Item modClass = DialogueManager.MasterDatabase.GetSlot(item, "ModClass");

                    string classColor = modClass.LookupValue("ClassColor");
                    UIHelper.SetImageColor(modClassFill, MathHelper.ToColor(classColor));
                    UIHelper.SetText(modClassName, modClass.LookupValue("DisplayName"));
                    g.showHype = true;
                    // The label is built from the "Hype" string, the separator string, a space,
                    // and the cost display computed with the context character.
                    UIHelper.SetText(modHypeCost, gameStrings.LookupString("CoreStrings", "Hype") + gameStrings.LookupString("MiscStrings", "Separator") + " " + CoreHelper.GetHypeCostDisplay(item, context));
                    UIHelper.SetImageSprite(modEligibleCharIcon, CommonObjects.GetGlobalSprite(charSlot, "StavePortrait"));
                    UIHelper.SetText(modEligibleCharName, charSlot.LookupValue("DisplayName"));

                    // Glam shown is the per-hit amount after ApplyMoreGlam for the context, times
                    // the number of hits. For example, 5 per hit unchanged by bonuses with 3 hits
                    // gives 15. The text is always written, but the section shows only if the
                    // total is above zero and the party has glam unlocked.
                    int glam = actionSlot.LookupInt("GlamAmount");
                    glam = CommonObjects.GetDamageCalc().ApplyMoreGlam(glam, context);
                    glam *= actionSlot.LookupInt("NumberOfHits");
                    g.showGlam = glam > 0 && CommonObjects.GetParty().IsGlamUnlocked();
                    UIHelper.SetText(glamText, gameStrings.LookupString("CoreStrings", "Glam") + gameStrings.LookupString("MiscStrings", "Separator") + " " + glam.ToString());
                    break;
                case ArticyEnums.ItemType.Merch:
                    g.showStock = true;
                    // A stock cost of 3 is shown as "x3".
                    UIHelper.SetText(stockCostText, "x" + item.LookupInt("StockCost"));
                    UIHelper.SetImageSprite(artwork, CommonObjects.GetGlobalSprite(item, "IconSlot"));
                    break;
                case ArticyEnums.ItemType.Beat:
                    if(beatWindow != null){
                        beatWindow.Load(item);
                    }
                    break;
            }

            // Sections whose flag stayed false are turned off, so a panel reused after an item of
            // another type drops that item's sections.
            UIHelper.SetActive(glamContainer, g.showGlam);
            UIHelper.SetActive(modHypeContainer, g.showHype);
            UIHelper.SetActive(damageTypeContainer, g.showDamageType);
            UIHelper.SetActive(stockCostContainer, g.showStock);
        }
    }
}
