/*
 * Extension helpers over dialogue database items: hype cost for mods, item type, and checking or
 * adding inventory items through the shared inventory. A mod's hype cost comes from its HypeCost
 * field. It is swapped for HypeReducedCost when the character's class name matches the display
 * name of the mod's class slot, or when the character has a patch with the Savant property.
 * Percent-based mods then scale that value by the character's current max hype.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using ArticyEnums;
using Combat;

namespace Core
{
    public static class CoreHelper
    {
        private static int GetHypeCostBase(Item mod, PartyCharacter ch)
        {
            var hypeCost = mod.LookupInt("HypeCost");
            // Only a mod-type item with a non-null character gets the reduced-cost check; other
            // items, or a null character, keep the plain HypeCost.
            if (ch != null && GetItemType(mod) == ArticyEnums.ItemType.Mod)
            {
                var chName = ch.GetClassName();
                var chMod = DialogueManager.MasterDatabase.GetSlot(mod, "ModClass");
                var chModName = chMod.LookupValue("DisplayName");

                if (chName == chModName || ch.FindPatchByProperty("Savant") != null)
                {
                    hypeCost = mod.LookupInt("HypeReducedCost");
                }
            }

            return hypeCost;
        }


        public static int GetHypeCost(this Item mod, PartyCharacter ch)
        {
            var hypeCost = GetHypeCostBase(mod, ch);
            var usageList = EnumAccessors.GetStatUsageList(mod);
            if (usageList == StatUsageList.Percent)
            {
                // For example, a stored cost of 25 on a character with 80 max hype gives 0.25 * 80
                // = 20, truncated to an int.
                var percent = hypeCost / 100.0f;
                hypeCost = (int)(ch.CombatantRef.Current.MaxHype * percent);
            }

            return hypeCost;
        }
        

        public static string GetHypeCostDisplay(Item mod, PartyCharacter ch)
        {
            // Shows the unscaled value, so a percent mod reads as "25%" rather than the converted
            // hype amount.
            var hypeCost = GetHypeCostBase(mod, ch).ToString();
            var usageList = EnumAccessors.GetStatUsageList(mod);
            if (usageList == StatUsageList.Percent)
            {
                hypeCost += "%";
            }

            return hypeCost;
        }

        public static string GetMoneyText(this string moneyAmount)
        {
            return "$" + moneyAmount;
        }

        public static bool HasItem(this Item item)
        {
            return CommonObjects.GetInventory().HasItem(item.Name);
        }

        public static bool HasBeatOrUpgradedVersion(this Item baseBeat)
        {
            Item item = baseBeat;
            // Walks the UpgradedBeat chain from the base beat and returns true at the first item
            // owned. The walk ends when a slot lookup gives null.
            while (item != null)
            {
                if (HasItem(item))
                    return true;

                item = DialogueManager.MasterDatabase.GetSlot(item, "UpgradedBeat");
            }

            return false;
        }

        public static void AddItem(this Item item)
        {
            CommonObjects.GetInventory().AddItem(item.Name, true);
        }

        public static ItemType GetItemType(this Item item)
        {
            var itemTypeSlot = DialogueManager.MasterDatabase.GetSlot(item, "ItemTypeSlot");
            if (itemTypeSlot == null)
            {
                Debug.Log(item.Name);
            }
            return (ItemType)itemTypeSlot.LookupInt("ItemType");
        }
    }
}
