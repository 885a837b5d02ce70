using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using Core;

namespace Gamestore
{
    public class GamestoreManager : MonoBehaviour
    {
        // Looked up on each use: a restart replaces the core objects and their inventory.
        private Core.Inventory inventory => CommonObjects.GetInventory();
        public Gamestore ActiveGamestore { get; private set; }

        void Awake()
        {
            // Switch inheriting class to act with databases of other stores.
            ActiveGamestore = new GOGGamestore();
            
            ActiveGamestore.Init();
        }

        void Update()
        {
            ActiveGamestore.Update();
        }

        void OnDestroy()
        {
            Shutdown();
        }
        
        public void Shutdown()
        {
            ActiveGamestore.Shutdown();
        }
        
        public void SubmitDoorStats()
        {
            // Lock n' Load
            int numDoorsKicked = DialogueLua.GetVariable("Door.KickTotal").AsInt;

            SetStatAndPopAchievementIfFull("STAT_DOORS", "ACH_DOORS", numDoorsKicked, Consts.Gamestore.TOTAL_DOORS);
        }
        public void SubmitGigStats()
        {
            // You Can Join My Band
            List<Item> gigOrdering = DialogueManager.MasterDatabase.GetStrip("Orderings", "GigOrdering");
            // A gig counts as done only when its "<VariableSet>.Status" Lua variable equals 2.
            int numGigsDone = 0;
            foreach(Item gig in gigOrdering)
            {
                if(DialogueLua.GetVariable($"{gig.LookupValue("VariableSet")}.{"Status"}").AsInt == 2)
                    numGigsDone++;
            }

            SetStatAndPopAchievementIfFull("STAT_GIGS", "ACH_GIGS", numGigsDone, Consts.Gamestore.TOTAL_GIGS);
        }
        public void SubmitItemStats()
        {
            // Impossably Informed
            int beatsFound = inventory.Get(ArticyEnums.ItemType.Beat, item => true, (item1, item2) => 0).Count;
            // Made For Beating My Friends
            int beatsUpgraded = inventory.Get(ArticyEnums.ItemType.Beat, item => 
                DialogueManager.MasterDatabase.GetSlot(item, "UpgradedBeat") == null &&
                !item.LookupBool("LegendaryBeat"), (item1, item2) => 0).Count;
            // Can't Stop The Mods
            int modsFound = inventory.Get(ArticyEnums.ItemType.Mod, item => true, (item1, item2) => 0).Count;
            // I Added A Few Patches To My Bandwidth Today
            int patchesFound = inventory.Get(ArticyEnums.ItemType.Patch, item => true, (item1, item2) => 0).Count;
            // Step By Step By Step
            int merchGotten = inventory.Get(ArticyEnums.ItemType.Merch, item => true, (item1, item2) => 0).Count;
            // Mastered Thriftologist
            int stockGotten = inventory.Get(ArticyEnums.ItemType.Stock, item => true, (item1, item2) => 0).Count;

            SetStatAndPopAchievementIfFull("STAT_BEATS_COLLECTED", "ACH_BEATS_COLLECTED", beatsFound, Consts.Gamestore.TOTAL_BEATS_COLLECTED);
            SetStatAndPopAchievementIfFull("STAT_BEATS_UPGRADED", "ACH_BEATS_UPGRADED", beatsUpgraded, Consts.Gamestore.TOTAL_BEATS_UPGRADED);
            SetStatAndPopAchievementIfFull("STAT_MODS", "ACH_MODS", modsFound, Consts.Gamestore.TOTAL_MODS);
            SetStatAndPopAchievementIfFull("STAT_PATCHES", "ACH_PATCHES", patchesFound, Consts.Gamestore.TOTAL_PATCHES);
            SetStatAndPopAchievementIfFull("STAT_MERCH", "ACH_MERCH", merchGotten, Consts.Gamestore.TOTAL_MERCH);
            SetStatAndPopAchievementIfFull("STAT_STOCK", "ACH_STOCK", stockGotten, Consts.Gamestore.TOTAL_STOCK);
        }

        /// <summary>
        /// Sets a stat and pops a corresponding achievement on the active gamestore.
        /// </summary>
        /// <param name="statName">Name of the stat. Must be exactly the same as on the gamestore.</param>
        /// <param name="achievementName">Name of the achievment. Must be exactly the same as on the gamestore.</param>
        /// <param name="statCurrentValue">Updated value of the stat this run.</param>
        /// <param name="statMaxValue">Maximum value of the stat across all runs. When the current value reaches this number, achievement pops.</param>
        public void SetStatAndPopAchievementIfFull(string statName, string achievementName, int statCurrentValue, int statMaxValue)
        {
            // The stat is sent on every call, even below the maximum. At or past the maximum the
            // achievement is requested again on each call; for example, 81 doors kicked sends
            // STAT_DOORS 81 and unlocks ACH_DOORS.
            ActiveGamestore.SetStat(statName, statCurrentValue);
            if(statCurrentValue >= statMaxValue)
                ActiveGamestore.PopAchievement(achievementName);
        }
        
        /// <summary>
        /// Calls reset on active gamestore, if reset is available.
        /// </summary>
        public void ResetAchievements()
        {
            // Only the GOG store supports reset; with any other store this does nothing.
            if(ActiveGamestore is GOGGamestore goggame){
                goggame.Reset();
            }
        }
    }
}
