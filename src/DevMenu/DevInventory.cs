/*
 * Developer actions that change or report game state. One applies the party set by the linked
 * party button and then fills the inventory with every item that has a listed name prefix. Others
 * log enemy life or owned stock, and set dialogue Lua variables that unlock tips, class change,
 * fast travel and performances.
 */
using System;
using System.Linq;
using Combat;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

namespace DevMenu
{
    public class DevInventory : MonoBehaviour
    {
        public DialogueDatabase database;
        public DevPartyButton all3Button;
        
        public void AddAllInventory()
        {
            all3Button.SetParty();
            
            var inv = CommonObjects.GetInventory();

            // Keeps only items the inventory does not treat as null or empty, and whose names
            // start with one of the listed category prefixes such as "[Mod]" or "[Beat]".
            var items = database.items.Where(item => !inv.IsNullOrEmpty(item) && 
                                                     (item.Name.StartsWith("[Mod]") || item.Name.StartsWith("[Patch]") || item.Name.StartsWith("[Merch]") || 
                                                     item.Name.StartsWith("[Key Merch]") || item.Name.StartsWith("[Stock]") || item.Name.StartsWith("[Beat]")))
                .ToList();
            items.ForEach(item => inv.AddItem(item.Name, true));
            
            // Sets every variable whose name starts with "HotTips." to true.
            var variables = database.variables.Where(v => v.Name.StartsWith("HotTips.")).ToList();
            variables.ForEach(v => DialogueLua.SetVariable(v.Name, true));
            DialogueLua.SetVariable("Common.CanClassChange", true);
            DialogueLua.SetVariable("Common.FastTravelUnlocked", true);
        }

        public void LogBattleInfo()
        {
            var text = "";
            foreach (var combat in CommonObjects.GetCombatMain().targeting.GetEnemies())
            {
                text += combat.GetComponent<Enemy>().GetFullDisplayName() + ": " + combat.CombatantRef.CurrentLife.ToString() + "\n";
            }
            Debug.Log(text);
        }

        public void LogInventory()
        {
            // Fetches all stock items, using a filter that accepts everything and a comparer that
            // reports every pair as equal. The names are then sorted alphabetically here instead.
            var stock = CommonObjects.GetInventory().Get(ArticyEnums.ItemType.Stock, i => true, (i1, i2) => 0);
            var strs = stock.ConvertAll(i => i.item.Name);
            strs.Sort();

            Debug.Log(string.Join(Environment.NewLine, strs));
        }

        public void UnlockPerformances()
        {
            DialogueLua.SetVariable("Common.PerformanceUnlockedState", 2);
        }
    }
}
