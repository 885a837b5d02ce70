/*
 * Drives the gear menu for the character picked in charSelector: it lays out the mod and patch
 * slot buttons, lists inventory items for the selected slot, previews stat changes, and equips
 * items, swapping them back to another character when needed. Show enables the window, wires
 * patch-slot navigation and reveals the window a frame later while hiding the main menu.
 * LoadCharacter then syncs the slot buttons and item details. SelectedSlot is the shared cursor
 * state that decides which slot, inventory type and item list the equip, list and comparison paths
 * work on. Portrait listeners are registered with the party in Start and removed in OnDestroy.
 */
using ArticyEnums;

using Float = System.Single;
using Int = System.Int32;
using String = System.String;

using Global;
using Global.UI;

using PixelCrushers.DialogueSystem;

using System.Collections;
using System.Collections.Generic;
using System;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Field.UI
{
    [RequireComponent(typeof(MainMenuUI))]
    public class GearUI : MonoBehaviour
    {
        #region Private Fields
        [SerializeField] private CanvasGroup gearWindow;
        /// <summary>
        /// Shown while the class slot cannot be changed. CoreClick fires its Locked trigger when
        /// the class slot is clicked in that state.
        /// </summary>
        [SerializeField] private Animator classLock;
        /// <summary>
        /// Indexed like the character's equipped mods. Index 1 is the class slot, and indices 2 and
        /// 3 are the auxiliary slots that switch between mods and beats.
        /// </summary>
        [SerializeField] private List<GearSlotButton> modSlots;
        /// <summary>
        /// Show indexes this up to party.patchSlotAmountMax, so it needs at least that many
        /// entries. Only the first patchSlotAmount are shown.
        /// </summary>
        [SerializeField] private List<GearSlotButton> patchSlots;
        [SerializeField] private TextMeshProUGUI equipmentListHeaderText;
        [SerializeField] private ScrollRect equipmentListScrollView;
        [SerializeField] private CanvasGroup equipmentListContainer;
        [SerializeField] private TextMeshProUGUI bandLevel;
        /// <summary>
        /// Each label is retitled to the Mod or Beat string whenever the auxiliary slot type is
        /// resynced.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> samplerSlotLabels;
        [SerializeField] private ItemWindow itemWindow;

        /// <summary>
        /// Animator on this same object. ShowGear plays its GearMenu state, and GearSlotClick fires
        /// ChooseGear on it.
        /// </summary>
        private Animator UIStateMachine;
        private MainMenuUI main;
        private Core.Party party;

        /// <summary>
        /// The same instances must be kept so that OnDestroy can remove them from the party's
        /// listener lists.
        /// </summary>
        private AssetLoadedCallback<Sprite> fullPortraitListener;
        private AssetLoadedCallback<Sprite> defaultPortraitListener;

        #endregion Private Fields        

        #region Public Fields
        public CharacterSelector charSelector;
        public MenuList menuList;
        public CharacterWindow charWindow;
        public StatsWindow statsWindow;
        public PerformanceWindow perfWindow;
        #endregion

        #region Public Properties
        /// <summary>
        /// Persists between visits, so reopening the menu returns to the last slot.
        /// ResetCursorMemory puts it back on the first mod slot.
        /// </summary>
        public GearSlotButton SelectedSlot { get; set; }

        #endregion

        private void Awake()
        {            
            main = GetComponent<MainMenuUI>();
            party = CommonObjects.GetParty();
            UIStateMachine = GetComponent<Animator>();
            // Needs modSlots to be non-empty, because the cursor starts on its first entry.
            SelectedSlot = modSlots[0];
        }

        private void Start()
        {
            fullPortraitListener = new AssetLoadedCallback<Sprite>();
            fullPortraitListener.preCallback = OnPreFullPortraitLoaded;
            fullPortraitListener.postCallback = OnPostFullPortraitLoaded;
            party.fullPortraitListeners.Add(fullPortraitListener);

            defaultPortraitListener = new AssetLoadedCallback<Sprite>();
            defaultPortraitListener.preCallback = OnPreDefaultPortraitLoaded;
            defaultPortraitListener.postCallback = OnPostDefaultPortraitLoaded;
            party.defaultPortraitListeners.Add(defaultPortraitListener);
        }

        private void OnDestroy()
        {
            party.fullPortraitListeners.Remove(fullPortraitListener);
            party.defaultPortraitListeners.Remove(defaultPortraitListener);
        }

        public void ShowGear()
        {
            UIStateMachine.Play("GearMenu");
        }

        /// <summary>
        /// Blanks the large portrait while a new one loads. This only happens when the loading
        /// character is the one currently selected, so loads for other party members leave the
        /// window alone.
        /// </summary>
        private void OnPreFullPortraitLoaded(GameObject caller)
        {
            if (charSelector.GetSelectedCharacter().gameObject == caller)
            {
                charWindow.fullPortrait.sprite = CommonObjects.GetGlobalUI().blankSprite;
            }
        }

        private void OnPostFullPortraitLoaded(GameObject caller, Sprite asset)
        {
            if (charSelector.GetSelectedCharacter().gameObject == caller)
            {
                charWindow.fullPortrait.sprite = asset;
            }            
        }

        /// <summary>
        /// Clears the caller's selector panel, found by its characterIndex, before its default
        /// portrait loads. Once the portrait arrives, OnPostDefaultPortraitLoaded reloads all
        /// panels.
        /// </summary>
        private void OnPreDefaultPortraitLoaded(GameObject caller)
        {
            charSelector.ClearPanel(caller.GetComponent<Core.PartyCharacter>().characterIndex);
        }

        private void OnPostDefaultPortraitLoaded(GameObject caller, Sprite asset)
        {
            charSelector.LoadPanels();
        }

        public void ResetCursorMemory()
        {
            SelectedSlot = modSlots[0];
        }

        public void Show()
        {
            gearWindow.gameObject.SetActive(true);
            // Clears stale comparisons and old list entries from any earlier visit before the
            // window is rebuilt.
            statsWindow.ClearComparisons();
            charSelector.SetActiveCharacter();
            menuList.gameObject.ClearChildren();
            classLock.gameObject.SetActive(!CommonObjects.GetFieldMain().CanChangeClassSlot());

            // work out patches that get selected
            for (int i = 0; i < party.patchSlotAmount; i++)
            {
                patchSlots[i].gameObject.SetActive(true);

                if (i > 0)
                {
                    // Navigation is a struct, so it is copied, edited and assigned back. Editing
                    // only the copy would change nothing. This chains each open patch slot's down
                    // link to the next open one.
                    var nav = patchSlots[i - 1].GetComponent<Button>().navigation;
                    nav.selectOnDown = patchSlots[i].GetComponent<Button>();
                    patchSlots[i - 1].GetComponent<Button>().navigation = nav;
                }
            }

            // Hides the slots past the current amount. For example, with 2 of 4 slots unlocked,
            // indices 2 and 3 are disabled.
            for (int i = party.patchSlotAmount; i < party.patchSlotAmountMax; i++)
            {
                patchSlots[i].gameObject.SetActive(false);
            }
            
            // link the first mod slot up to the last open patch slot
            var modNav = modSlots[0].GetComponent<Button>().navigation;
            // Assumes at least one open patch slot. With patchSlotAmount 3, the up link goes to
            // patchSlots[2].
            modNav.selectOnUp = patchSlots[party.patchSlotAmount - 1].GetComponent<Button>();
            modSlots[0].GetComponent<Button>().navigation = modNav;

            UIHelper.SelectObject(SelectedSlot.gameObject);

            StartCoroutine(DelayThenShow());
        }

        /// <summary>
        /// Waits for the end of the frame, then sets the window's alpha to 1 and hides the main
        /// menu.
        /// </summary>
        private IEnumerator DelayThenShow()
        {
            yield return new WaitForEndOfFrame();
            gearWindow.alpha = 1.0f;
            main.Hide();
        }

        public void Hide()
        {
            // Zeroing alpha as well as deactivating means the next Show starts invisible until
            // DelayThenShow raises it.
            gearWindow.alpha = 0.0f;
            gearWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Given a character, loads all pertinent information on the screen for the user to interact with.
        /// </summary>
        /// <param name="ch"></param>
        public void LoadCharacter(Core.PartyCharacter ch)
        {
            // Slots are synced first because SyncAuxSlotsType can change the inventory type of an
            // auxiliary SelectedSlot, which LoadCurrentGear then reads.
            SyncSlots();
            LoadCurrentGear();
            charWindow.LoadClass(ch.GetClass());
            perfWindow.Load(ch);
            perfWindow.Show(party.IsPerformanceUnlocked());
        }

        public void EquipGear(GearMenuItem gearItem)
        {
            // Beats share the auxiliary mod slots, so they go through EquipMod. Any other item
            // type equips nothing, but it still resyncs the slots and plays the equip sound and
            // trigger.
            switch (Core.CoreHelper.GetItemType(gearItem.gear.item))
            {
                case ItemType.Beat:
                case ItemType.Mod:
                    EquipMod(gearItem);
                    break;
                case ItemType.Patch:
                    EquipPatch(gearItem);
                    break;
            }
            
            SyncSlots();
            main.fmodPlayer.PlayEvent(main.menuAudio.equipSound);
            main.UIStateMachine.SetTrigger("Equip");
        }

        private void EquipMod(GearMenuItem modItem)
        {
            Core.Inventory inventory = CommonObjects.GetInventory();
            Core.OutputItem otherItem = modItem.gear;
            // Captured before Equip overwrites the slot, since both the swap-back and the class
            // comparison need the old item.
            Item prevItem = charSelector.GetSelectedCharacter().EquippedMods[SelectedSlot.slot];
            party.Chars[charSelector.CharIndex].Equip(SelectedSlot.slot, otherItem.item);

            // Swaps only when the item carries a character and a slot index of 0 or more.
            // Otherwise the previous item is simply replaced.
            if (otherItem.character != null && otherItem.slotIndex >= 0)
            {
                Item itemToSwap = prevItem;
                //if the new mod comes from an aux slot and the previous one is an ultimate mod, the other character gets an empty slot instead
                if (otherItem.slotIndex >= 2 && prevItem.LookupBool("UltimateMod"))
                {
                    itemToSwap = inventory.EmptySlotItem;
                }
                otherItem.character.Equip(otherItem.slotIndex, itemToSwap);
            }

            // Slot 1 is the class slot. The ModClass slot of each mod in the dialogue database
            // gives its class item, which is then compared with the previous class.
            if (SelectedSlot.slot == 1)
            {
                Item newClassItem = DialogueManager.MasterDatabase.GetSlot(otherItem.item, "ModClass");
                charWindow.LoadClass(newClassItem);
                perfWindow.Load(charSelector.GetSelectedCharacter());
                Item oldClassItem = DialogueManager.MasterDatabase.GetSlot(prevItem, "ModClass");
                if (oldClassItem.id != newClassItem.id)
                {
                    //This code refreshes the auxilary slots if the class has changed from a non- sampler to a sampler or vice versa
                    //if it's already a sampler class nothing changes
                    //scenarios:
                    //- regular -> sampler: aux slots look for two tracks. if it finds track A and B two, equip those. 
                    //                      if it finds one, equip that in A, empty space in B
                    //                      if it finds none, both are emptyslotitems
                    //- sampler -> regular: aux slots are emptied
                    if (newClassItem.LookupValue("CodeName") == "Sampler")
                    {
                        // For example, with three unequipped beats, the first two go into slots 2
                        // and 3. With one beat, slot 3 gets the empty slot item.
                        List<Item> unequippedTracks = inventory.GetUnequippedBeats();
                        Item trackA = unequippedTracks.Count >= 1 ? unequippedTracks[0] : inventory.EmptySlotItem;
                        Item trackB = unequippedTracks.Count >= 2 ? unequippedTracks[1] : inventory.EmptySlotItem;
                        party.Chars[charSelector.CharIndex].Equip(2, trackA);
                        party.Chars[charSelector.CharIndex].Equip(3, trackB);
                    } else if (oldClassItem.LookupValue("CodeName") == "Sampler")
                    {
                        party.Chars[charSelector.CharIndex].Equip(2, inventory.EmptySlotItem);
                        party.Chars[charSelector.CharIndex].Equip(3, inventory.EmptySlotItem);
                    }
                }
            }
        }

        /// <summary>
        /// Switches modSlots 2 and 3 to list beats when the selected character's class CodeName is
        /// Sampler, and mods otherwise. It then sets every sampler slot label to the matching
        /// CoreStrings entry.
        /// </summary>
        private void SyncAuxSlotsType()
        {
            var flags = party.Chars[charSelector.CharIndex].GetClass().LookupValue("CodeName") == "Sampler" ?
                EquippableInventoryType.Beats : EquippableInventoryType.Mods;

            string sectionName = flags == EquippableInventoryType.Mods ? "Mod" : "Beat";

            modSlots[2].inventoryType = flags;
            modSlots[3].inventoryType = flags;

            foreach (TextMeshProUGUI label in samplerSlotLabels)
            {
                UIHelper.SetText(label, CommonObjects.GetGlobal().gameStrings.LookupString("CoreStrings", sectionName));
            }
        }

        /// <summary>
        /// Works like EquipMod but for patches. When the source slot belonged to another character
        /// and the replaced patch was empty, that slot is written directly with the empty slot item
        /// instead of going through Equip.
        /// </summary>
        private void EquipPatch(GearMenuItem patchItem)
        {

            Core.OutputItem otherItem = patchItem.gear;
            Item prevItem = (charSelector.GetSelectedCharacter().EquippedPatches)[SelectedSlot.slot];
            charSelector.GetSelectedCharacter().Equip(SelectedSlot.slot, otherItem.item);

            if (otherItem.character != null && otherItem.slotIndex >= 0)
            {
                Core.Inventory inventory = CommonObjects.GetInventory();
                // If I am putting an EMPTY item into the swapping character, just move the current item into the newly empty slot.
                // Else, swap normally
                if (inventory.IsEmpty(prevItem))
                {
                    otherItem.character.EquippedPatches[otherItem.slotIndex] = inventory.EmptySlotItem;
                }
                else
                {
                    otherItem.character.Equip(otherItem.slotIndex, prevItem);
                }
            }

            // Refreshes the stats panel from the selected character's current combatant values
            // after the patch change.
            statsWindow.RefreshStats(charSelector.GetSelectedCharacter().CombatantRef.Current);
        }

        /// <summary>
        /// Gate for the class slot. It proceeds like any slot click when the field allows class
        /// changes; otherwise it plays the fail sound and the lock animation.
        /// </summary>
        public void CoreClick()
        {
            var fieldMain = CommonObjects.GetFieldMain();
            if (fieldMain.CanChangeClassSlot())
            {
                GearSlotClick();
            }
            else
            {
                main.fmodPlayer.PlayEvent(main.menuAudio.failSound);
                classLock.SetTrigger("Locked");
            }
        }

        public void GearSlotClick()
        {
            main.fmodPlayer.PlayEvent(main.menuAudio.confirmSound);
            GetComponent<Animator>().SetTrigger("ChooseGear");
        }

        public void LoadGear(Item gear)
        {
            itemWindow.Load(gear, charSelector.GetSelectedCharacter());
        }

        /// <summary>
        /// Rebuilds every mod button from the equipped mods, wrapping each in a new OutputItem, so
        /// modSlots needs as many entries as the character has mods. Only the first patchSlotAmount
        /// patch buttons are loaded.
        /// </summary>
        public void SyncSlots()
        {
            List<Item> mods = charSelector.GetSelectedCharacter().EquippedMods;
            for (int i = 0; i < mods.Count; i++)
            {
                var modItem = new Core.OutputItem(mods[i]);
                modSlots[i].Load(modItem);
            }

            List<Item> patches = charSelector.GetSelectedCharacter().EquippedPatches;
            for (int i = 0; i < party.patchSlotAmount; i++)
            {
                var patchItem = new Core.OutputItem(patches[i]);
                patchSlots[i].Load(patchItem);
            }

            SyncAuxSlotsType();
        }

        public void LoadCurrentGear()
        {
            Item gear = null;
            Core.PartyCharacter chr = charSelector.GetSelectedCharacter();
            // Beats live in the mod list, so both Mods and Beats slots read EquippedMods by slot
            // index. Any other inventory type leaves gear null and passes null to the item window.
            if (SelectedSlot.inventoryType == EquippableInventoryType.Mods || SelectedSlot.inventoryType == EquippableInventoryType.Beats)
            {
                gear = chr.EquippedMods[SelectedSlot.slot];
            }
            else if (SelectedSlot.inventoryType == EquippableInventoryType.Patches)
            {
                gear = chr.EquippedPatches[SelectedSlot.slot];
            }
            LoadGear(gear);
        }

        public void ShowEquipmentList()
        {
            // The header key comes from the selected slot itself, so each slot can title the list
            // differently.
            string headerText = CommonObjects.GetGlobal().gameStrings.LookupString("CoreStrings", SelectedSlot.equipmentListHeaderGameStringField);
            equipmentListHeaderText.text = headerText;
            equipmentListContainer.gameObject.SetActive(true);
            PopulateEquipmentList();
        }

        public void HideEquipmentList()
        {
            equipmentListContainer.gameObject.SetActive(false);
            statsWindow.ClearComparisons();
        }

        /// <summary>
        /// Builds the item list for SelectedSlot's inventory type and tags each entry with the
        /// slot's frame icon child. It then loads the entries with the cursor on the currently
        /// equipped item, or on the first entry if that item is not listed.
        /// </summary>
        public void PopulateEquipmentList()
        {
            Core.PartyCharacter chr = charSelector.GetSelectedCharacter();
            string charName = chr.articyCharName;
            var currEquipment = chr.EquippedMods;
            Core.Inventory inventory = CommonObjects.GetInventory();
            List<Core.OutputItem> eligibleItems = null;
            switch (SelectedSlot.inventoryType)
            {
                case EquippableInventoryType.Beats:
                    eligibleItems = inventory.Get(ItemType.Beat, item => true, inventory.SortBeatOrder());
                    break;
                case EquippableInventoryType.Mods:
                    Item excludedClassItem = null;

                    // Slots flagged excludeClassSlot pass the equipped class mod from slot 1 to
                    // the eligibility filter.
                    if (SelectedSlot.excludeClassSlot)
                    {
                        excludedClassItem = chr.EquippedMods[1];
                    }

                    eligibleItems = inventory.Get(ItemType.Mod, Core.Inventory.FilterEligibleChar(charName, excludedClassItem), inventory.SortModOrder());
                    foreach (var mod in eligibleItems)
                    {
                        // Ultimate mods stay in the list but are made inactive for slots that
                        // exclude the class slot. In other mod lists every entry is active.
                        mod.active = !(SelectedSlot.excludeClassSlot && mod.item.LookupBool("UltimateMod"));
                    }
                    break;
                case EquippableInventoryType.Patches:
                    currEquipment = chr.EquippedPatches;
                    eligibleItems = inventory.Get(ItemType.Patch, item => true, inventory.SortPatchOrder());
                    break;
                default:
                    break;
            }

            foreach (var item in eligibleItems)
            {
                item.frameIconChildName = SelectedSlot.frameIconChildName;
            }

            // Deselect events from the slot button stay off while the list loads.
            // EnableDeselectAfterOneFrame turns them back on.
            Logging.GetComponent<SelectableItem>(SelectedSlot.gameObject).FireDeselect = false;

            // FindIndex returns -1 when the equipped item is not in the list, and Math.Max turns
            // that into 0, which puts the cursor on the first entry.
            int cursorMemory = Math.Max(0, eligibleItems.FindIndex(o => o.item == currEquipment[main.gear.SelectedSlot.slot]));
            GameObject firstMenuItem = main.gear.menuList.Load<Core.OutputItem>(eligibleItems, cursorMemory);
            // The list stays invisible until it has been scrolled into place at the end of the
            // frame.
            equipmentListContainer.GetComponent<CanvasGroup>().alpha = 0.0f;
            StartCoroutine(EnableDeselectAfterOneFrame(firstMenuItem));

        }

        /// <summary>
        /// After the end of the frame, shows the list, scrolls the view to the chosen entry and
        /// restores deselect firing on the slot button.
        /// </summary>
        private IEnumerator EnableDeselectAfterOneFrame(GameObject childToSelect)
        {
            yield return new WaitForEndOfFrame();
            equipmentListContainer.GetComponent<CanvasGroup>().alpha = 1.0f;
            // this has to be called once at the correct location, then we can reenable firedeselect!
            UIHelper.PreScrollTo(equipmentListScrollView, childToSelect.GetComponent<RectTransform>());
            Logging.GetComponent<SelectableItem>(SelectedSlot.gameObject).FireDeselect = true;
        }

        /// <summary>
        /// Previews stats by recomputing them into a new Combatant from copies of the equipment
        /// lists with the candidate in the selected slot. The character's own lists stay untouched.
        /// </summary>
        public void CompareStats(Item gear)
        {
            Core.PartyCharacter chr = charSelector.GetSelectedCharacter();
            List<Item> equippedMods = new List<Item>(chr.EquippedMods);
            List<Item> equippedPatches = new List<Item>(chr.EquippedPatches);

            switch (SelectedSlot.inventoryType)
            {
                case EquippableInventoryType.Mods:
                    // An item already equipped elsewhere is not placed again, except in class slot
                    // 1. For example, previewing a mod already in slot 3 while on slot 2 leaves
                    // the copy unchanged. Beats fall to the default case and also change nothing.
                    if (SelectedSlot.slot == 1 || !equippedMods.Contains(gear))
                    {
                        equippedMods[SelectedSlot.slot] = gear;
                    }
                    break;
                case EquippableInventoryType.Patches:
                    if (!equippedPatches.Contains(gear))
                    {
                        equippedPatches[SelectedSlot.slot] = gear;
                    }
                    break;
                default:
                    break;
            }

            // The class is derived from the mod in slot 1 of the copy, so previewing a class mod
            // changes the computed class.
            Item classItem = chr.GetClass(equippedMods[1]);
            Core.Combatant cmb = new Core.Combatant(CommonObjects.GetDamageCalc().playerStatCap);
            chr.RecomputeStats(cmb, classItem, equippedPatches, null, false);
            // Shows the character's current stats beside the preview values.
            statsWindow.LoadComparisons(chr.CombatantRef.Current, cmb.Current);
        }

        public void DisplayBandLevel()
        {
            UIHelper.SetText(bandLevel, CommonObjects.GetParty().GetBandLevelString());
        }
    }
}
