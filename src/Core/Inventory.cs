/*
 * Tracks which items the player owns, keyed by name and resolved from the dialogue database, and
 * answers the game's and Lua's questions about them. Init must run before any other member: it
 * creates the dictionary, reads the ordering strips and random effect pools, and registers three
 * methods with Lua, which OnDestroy unregisters. Gameplay adds can raise party stock, set patch
 * slots and submit stats, while loading a save re-adds the stored names without those effects.
 * Queries filter owned items, sort them by position in an ordering strip and wrap them in
 * OutputItem objects that each party character then decorates with its equipment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArticyEnums;

using Saving;
using UnityEngine;

using PixelCrushers.DialogueSystem;


namespace Core {
    public class Inventory : MonoBehaviour{
        /// <summary>
        /// Keyed by item name, so each item is owned at most once; this is a set of owned items,
        /// not a count.
        /// </summary>
        Dictionary<string, Item> inventory;
        Party party;
        /// <summary>
        /// Holds the Faye, Ian and Briff strips joined in that order, so an item's position in the
        /// combined list is its mod sort rank.
        /// </summary>
        List<Item> modOrdering;
        List<Item> merchOrdering;
        List<Item> patchOrdering;
        List<Item> beatOrdering;
        List<Item> baseBeatOrdering;
        /// <summary>
        /// The positive and negative pools are filtered from the full pool in Init, so an effect
        /// whose polarity is neither appears only in the full pool.
        /// </summary>
        List<Item> randomMeasurePool, randomPositiveMeasurePool, randomNegativeMeasurePool;
        [SerializeField] string emptySlotItemName;
        public Item EmptySlotItem { get; private set; }

        public void Init() {
            inventory = new Dictionary<string, Item>();
            party = CommonObjects.GetParty();

            // This one instance is the empty-slot marker, and IsEmpty and IsNullOrEmpty detect it
            // by reference comparison.
            EmptySlotItem = DialogueManager.MasterDatabase.GetItem(emptySlotItemName);

            modOrdering = DialogueManager.MasterDatabase
            .GetStrip("Orderings", "FayeModOrdering")
            .Concat(DialogueManager.MasterDatabase.GetStrip("Orderings", "IanModOrdering"))
            .Concat(DialogueManager.MasterDatabase.GetStrip("Orderings", "BriffModOrdering"))
            .ToList();

            merchOrdering = DialogueManager.MasterDatabase.GetStrip("Orderings", "MerchOrdering");
            patchOrdering = DialogueManager.MasterDatabase.GetStrip("Orderings", "PatchOrdering");
            beatOrdering = DialogueManager.MasterDatabase.GetStrip("Orderings", "BeatOrdering");
            baseBeatOrdering = DialogueManager.MasterDatabase.GetStrip("Orderings", "BaseBeatOrdering");
            randomMeasurePool = DialogueManager.MasterDatabase.GetStrip("Orderings", "RandomMeasureEffectPool");
			randomPositiveMeasurePool = randomMeasurePool.Where(m => m.GetPolarity() == EffectPolarity.Positive).ToList();
			randomNegativeMeasurePool = randomMeasurePool.Where(m => m.GetPolarity() == EffectPolarity.Negative).ToList();
            // Lua reaches these methods by these exact names, and OnDestroy must unregister the
            // same three.
            LuaHelper.Register("HasItem", this);
            LuaHelper.Register("ItemCount", this);
            LuaHelper.Register("AllBeatsOwnedAndUpgraded", this);
        }

        void OnDestroy() {
            LuaHelper.Unregister("HasItem");
            LuaHelper.Unregister("ItemCount");
            LuaHelper.Unregister("AllBeatsOwnedAndUpgraded");
        }

        public List<Item> GenerateEmptySlots(int num) {
            // Every entry is the same EmptySlotItem instance, so IsEmpty matches each one.
            return Enumerable.Repeat(EmptySlotItem, num).ToList();
        }

        public void AddItem(string item) {
            AddItem(item, true);
        }

        /// <summary>
        /// Adding a name already owned returns at once, so the stock bonus is applied once per
        /// item. With a StockAmount of 3, both the party's stock maximum and its current stock rise
        /// by 3. Passing false skips stock, patch slot and stats effects, as loading and
        /// AddAndEquipIfNotOwned do.
        /// </summary>
        public void AddItem(string item, bool addStockMax) {
            if (HasItem(item))
                return;
            Item dbItem = DialogueManager.MasterDatabase.GetItem(item);
            inventory.Add(item, dbItem);
            if(addStockMax && dbItem.GetItemType() == ItemType.Stock) {
                int stockMax = dbItem.LookupInt("StockAmount");

                party.ChangeStockMax(stockMax);
                party.ChangeStock(stockMax);
            }
            if (addStockMax && dbItem.LookupValue("SpecialProperty") == "UpgradePatchSlot")
                party.patchSlotAmount = 2;
            if (addStockMax)
                CommonObjects.GetGlobal().gamestoreManager.SubmitItemStats();
        }

        public void RemoveItem(string item) {
            if(HasItem(item)) {
                inventory.Remove(item);
            }
        }

        /// <summary>
        /// The source is removed before the destination is added. If the destination is already
        /// owned, AddItem returns early and applies no stock change, but every character's
        /// equipment is still swapped.
        /// </summary>
        public void ReplaceItem(string srcItem, string destItem) {
            RemoveItem(srcItem);
            AddItem(destItem, true);
            party.allChars.ForEach(ch => {
                ch.ReplaceEquipment(DialogueManager.MasterDatabase.GetItem(srcItem), DialogueManager.MasterDatabase.GetItem(destItem));
            });
        }

        public bool HasItem(string item) {
            return inventory.ContainsKey(item);
        }

        public void AddAndEquipIfNotOwned(string item, int character, int slot) {
            // The item is equipped only when it was not owned already, and it is added with the
            // stock and stats effects turned off.
            if (!HasItem(item)) {
                AddItem(item, false);
                party.allChars[character].
                    Equip(slot, 
                        DialogueManager.MasterDatabase.GetItem(item));
            }
        }

        public bool IsNullOrEmpty(Item item) {
            return (item == EmptySlotItem || item == null);
        }

        public bool IsEmpty(Item item){
            return item == EmptySlotItem;
        }

        public void ApplyData(InventorySaver.Data data) {
            // Rebuilding the dictionary drops any item that is not in the save, and the party's
            // stock is left unchanged.
            inventory = new Dictionary<string, Item>();
            data.inventory.ForEach(itemKey => AddItem(itemKey, false));
        }

        public InventorySaver.Data RecordData() {
            return new InventorySaver.Data() {
                inventory = new List<string>(inventory.Keys)
            };
        }

        public List<OutputItem> Get(ItemType typeName, Func<Item, bool> filterCriteria, Comparison<Item> sortCriteria) {
            var result = inventory.Values.Where(i => typeName == i.GetItemType() && filterCriteria(i)).ToList();
            // List.Sort is unstable, so items that compare equal may come back in any order.
            result.Sort(sortCriteria);
            var outputItems = result.ConvertAll(i => new OutputItem(i));
            // All characters decorate the same list in turn.
            party.allChars.ForEach(ch => ch.DecorateWithEquipment(outputItems));
            return outputItems;
        }

        public List<Item> GetAllMerch() {
            // Intersect keeps the order of merchOrdering and drops owned merch that is not in that
            // strip.
            return merchOrdering.Intersect(inventory.Values).ToList();
        }

        public List<Item> GetKeyItems() {
            return DialogueManager.MasterDatabase.GetStrip("Orderings", "KeyItemOrdering").Intersect(inventory.Values).ToList();
        }

        public List<Item> GetEquippedBeats(PartyCharacter ch) {
            return ch.EquippedMods.Where(mod => mod.GetItemType() == ItemType.Beat).ToList();
        }

        public List<Item> GetAllEquippedBeats() {
            // The walk starts at the active character and follows NextChar until it comes back to
            // the active index, so the active character's beats come first.
            var chIndex = party.ActiveIndex();
            var outEquippedBeats = new List<Item>();
            do {
                var ch = party.Chars[chIndex];
                outEquippedBeats.AddRange(GetEquippedBeats(ch));
                chIndex = party.NextChar(chIndex);
            } while (chIndex != party.ActiveIndex());
            return outEquippedBeats;
        }

        // this could live in a separate external class, but these ordering lists are not intended to be exposed to the outside without this function
        public List<OutputItem> GetBeatBoosterList() {
            // Each base beat follows its UpgradedBeat chain to the first item in that chain that
            // is owned. If base beat A leads to A2 and only A2 is owned, A2 takes A's slot. If A
            // itself is owned, A stays. If nothing in the chain is owned, the base entry stays.
            var mutatedBeatOrdering = new List<Item>(baseBeatOrdering);
            for (int i = 0; i < mutatedBeatOrdering.Count; ++i ){
                var currentItem = mutatedBeatOrdering[i];
                while(currentItem != null) {
                    if(HasItem(currentItem.Name)) {
                        mutatedBeatOrdering[i] = currentItem;
                        break;
                    }
                    currentItem = DialogueManager.MasterDatabase.GetSlot(currentItem, "UpgradedBeat");
                }
            }
            return mutatedBeatOrdering.ConvertAll(i => new OutputItem(i));
        }

        public List<Item> GetUnequippedBeats() {
            List<Item> ownedBeats = Get(ItemType.Beat, item => true, SortBeatOrder()).ConvertAll(i => i.item);
            List<Item> equippedBeats = GetAllEquippedBeats();

            // Except also collapses duplicates, and it removes any beat equipped by any character.
            return ownedBeats.Except(equippedBeats).ToList();
        }

        public bool AllBeatsOwnedAndUpgraded() {
            // Only beats with no UpgradedBeat slot, the ends of each chain, must be owned. An
            // empty ordering yields true.
            return beatOrdering
                .Where(item => DialogueManager.MasterDatabase.GetSlot(item, "UpgradedBeat") == null)
                .All(item => HasItem(item.Name));
        }

        public double ItemCount(double itemTypeDouble){
            // The parameter is a double because it comes from Lua, and the cast truncates any
            // fraction.
            var itemType = (ItemType)itemTypeDouble;
            return inventory.Values.Count(item => item.GetItemType() == itemType);
        }

        public Item GetRandomMeasureEffect() {
            return MathHelper.SelectRandomFromList(randomMeasurePool);
        }

		public Item GetRandomPositiveMeasureEffect() {
			return MathHelper.SelectRandomFromList(randomPositiveMeasurePool);
		}

		public Item GetRandomNegativeMeasureEffect() {
			return MathHelper.SelectRandomFromList(randomNegativeMeasurePool);
		}

		public static Func<Item, bool> FilterEligibleChar(string charName, Item excludeMod) {
            // Accepts a mod when its EligibleCharacter slot is the database item named charName
            // and the mod is not excludeMod.
            return mod => DialogueManager.MasterDatabase.GetSlot(mod, "EligibleCharacter") == DialogueManager.MasterDatabase.GetItem(charName) && mod != excludeMod;
        }

        public static Comparison<Item> SortItemName() {
            // string.CompareTo is culture-sensitive, so the order can differ between locales.
            return (item1, item2) => item1.Name.CompareTo(item2.Name);
        }

        public static Comparison<Item> SortOrderedList(List<Item> orderedList) {
            // IndexOf returns -1 for an item that is not in the list, so such items sort before
            // every listed item. Each comparison scans the list.
            return (item1, item2) => orderedList.IndexOf(item1).CompareTo(orderedList.IndexOf(item2));
        }

        public Comparison<Item> SortModOrder() {
            return SortOrderedList(modOrdering);
        }

        public Comparison<Item> SortPatchOrder() {
            return SortOrderedList(patchOrdering);
        }

        public Comparison<Item> SortBeatOrder() {
            return SortOrderedList(beatOrdering);
        }
    }
}
