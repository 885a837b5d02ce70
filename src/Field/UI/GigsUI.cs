/*
 * Drives the gigs screen. Show lists the side gigs whose area gig set is enabled in Lua, in
 * GigOrdering order, and links the main gig button to both ends of that list for directional
 * navigation. Choosing the main gig or a side gig fills the right panel with a description taken
 * from a conversation entry indexed by a Lua state variable. Side gigs also show reward icons in
 * locked or complete form, based on their Lua status. cursorMemory carries the last chosen button
 * between visits.
 */
using ArticyEnums;
using Field.UI;
using System.Collections.Generic;
using TMPro;
using System;
using UnityEngine.Playables;
using PixelCrushers.DialogueSystem;
using UnityEngine.UI;
using Global.UI;

using UnityEngine;

namespace Field.UI
{
    [RequireComponent(typeof(MainMenuUI))] // Enforce requirement
    public class GigsUI : MonoBehaviour
    {
        [SerializeField] private GameObject gigsWindow;
        [SerializeField] private GameObject mainGigButton;
        [SerializeField] private TextMeshProUGUI gigDescriptionHeader;
        [SerializeField] private TextMeshProUGUI gigDescription;
        [SerializeField] private TextMeshProUGUI mainGigName;
        [SerializeField] private Transform rewardsParentBG;
        [SerializeField] private GameObject rewardsLockedIcon;
        [SerializeField] private GameObject rewardsUnlockedIcon;
        [SerializeField] private Animator rightPanelContainer;
        [SerializeField] private MenuList sideGigs;
        [SerializeField] private UnityEngine.UI.ScrollRect sideGigScrollbar;
        /// <summary>
        /// Starts on the main gig button and is reset to it by ShowMainGig. Show selects whatever
        /// it holds.
        /// </summary>
        [NonSerialized] public GameObject cursorMemory;

        /// <summary>
        /// Cleared and refilled on each Show rather than reallocated, with an initial capacity of
        /// 50.
        /// </summary>
        private List<Item> gigsPrealloc;
        [Tooltip("Maps a side gig reward's \"Item Type\" to a particular prefab.")]
        [SerializeField] private ItemTypeGameObjectDictionary itemTypePrefabs;

        /// <summary>
        /// Used for rewards that have no TreasureSlot.
        /// </summary>
        [SerializeField] private GameObject bopsPrefab;

        private void Awake()
        {
            cursorMemory = mainGigButton;
            gigsPrealloc = new List<Item>(50);
        }

        public void Show()
        {
            gigsWindow.SetActive(true);
            UIHelper.SelectObject(cursorMemory);

            // Marked Data Populate
            List<Item> gigs = DialogueManager.MasterDatabase.GetStrip("Orderings", "GigOrdering");
            gigsPrealloc.Clear();
            foreach(Item gig in gigs)
            {
                // A gig is listed only when the Lua variable GigSet.<set> is true, where <set> is
                // the GigSet value of the gig's area slot.
                Item areaSlot = DialogueManager.MasterDatabase.GetSlot(gig, "AreaSlot");
                string areaSet = areaSlot.LookupValue("GigSet");
                Lua.Result showSet = DialogueLua.GetVariable("GigSet." + areaSet);
                
                if (showSet.AsBool)
                {
                    gigsPrealloc.Add(gig);
                }
            }
            sideGigs.Load(gigsPrealloc);

            // interactive button order for filling the section
            if (sideGigs.transform.childCount > 0)
            {
                var topButton = sideGigs.GetFirstMenuItem();
                var bottomButton = sideGigs.GetLastMenuItem();

                // Navigation is a struct, so each copy is edited and assigned back. The links form
                // a loop: up from the main button goes to the last side gig, down goes to the
                // first, and both ends of the list point back to the main button.
                var mainNav = mainGigButton.GetComponent<Button>().navigation;
                var topNav = topButton.GetComponent<Button>().navigation;
                var bottomNav = bottomButton.GetComponent<Button>().navigation;

                mainNav.selectOnUp = bottomButton.GetComponent<Button>();
                mainNav.selectOnDown = topButton.GetComponent<Button>();
                topNav.selectOnUp = mainGigButton.GetComponent<Button>();
                bottomNav.selectOnDown = mainGigButton.GetComponent<Button>();

                mainGigButton.GetComponent<Button>().navigation = mainNav;
                topButton.GetComponent<Button>().navigation = topNav;
                bottomButton.GetComponent<Button>().navigation = bottomNav;
            }
        }

        public void Hide()
        {
            // Scrolls the side gig list back to the top so the next visit starts there.
            sideGigScrollbar.verticalNormalizedPosition = 1;
            gigsWindow.SetActive(false);
        }

        public static DialogueEntry GetMainGigDialogueEntry(int mainGigState)
        {
            // MainDescriptionStates names a conversation. The state value picks its linked entry
            // by index, so state 2 returns the entry at index 2.
            var luaString = DialogueManager.MasterDatabase.GetItem("Main Gig").LookupValue("MainDescriptionStates");
            var test = DialogueManager.MasterDatabase.GetConversation(luaString).GetLinkedDialogueEntryByIndex(mainGigState);
            return test;
        }

        public void ShowMainGig()
        {
            DialogueEntry mainDescription = GetMainGigDialogueEntry(DialogueLua.GetVariable("Common.MainGigState").AsInt);
            // The entry's DialogueText becomes the description, and its MenuText is used for both
            // the header and the main gig name.
            UIHelper.SetText(gigDescription, mainDescription.DialogueText);
            UIHelper.SetText(gigDescriptionHeader, mainDescription.MenuText);
            UIHelper.SetText(mainGigName, mainDescription.MenuText);
            cursorMemory = mainGigButton;
        }

        public string GetGigTitle(Item sideGigEntity)
        {
            var status = DialogueLua.GetVariable(sideGigEntity.LookupValue("VariableSet") + ".Status").AsInt;
            // A Status of 0 shows the UndiscoveredTitle string instead of the real name; any other
            // status shows DisplayName.
            return (status == 0) ? CommonObjects.GetGlobal().gameStrings.LookupString("MainMenuStrings", "UndiscoveredTitle") : sideGigEntity.LookupValue("DisplayName");
        }

        public void ShowSideGig(Item gig)
        {
            string descriptionState = gig.LookupValue("DescriptionStates");
            Conversation descriptionDialogue = DialogueManager.MasterDatabase.GetConversation(descriptionState); // This is the conversation that's being used to gather our data from, via index comparison.
            // The VariableSet value plus a dot prefixes the Lua variables, so this reads
            // <set>.State and <set>.Status.
            string gigName = gig.LookupValue("VariableSet") + ".";
            int index = DialogueLua.GetVariable(gigName + "State").AsInt;
            DialogueEntry activeDescriptionDialogueEntry = descriptionDialogue.GetLinkedDialogueEntryByIndex(index);
            UIHelper.SetText(gigDescription, activeDescriptionDialogueEntry.DialogueText); // Get Description State
            UIHelper.SetText(gigDescriptionHeader, GetGigTitle(gig));

            // Change Rewards Icons
            SideGigStatus status = (SideGigStatus) DialogueLua.GetVariable(gigName+"Status").AsInt;
            // Only the Complete status shows the unlocked icon; every other status shows the
            // locked one.
            rewardsUnlockedIcon.SetActive(status == SideGigStatus.Complete);
            rewardsLockedIcon.SetActive(!(status == SideGigStatus.Complete));

            // Show Rewards
            rewardsParentBG.gameObject.ClearChildren();
            List<Item> sideGigRewards = DialogueManager.MasterDatabase.GetStrip(gig.Name, "RewardsStrip");
            if(sideGigRewards.Count > 0)
            {
                foreach (Item reward in sideGigRewards)
                {
                    GameObject rewardsBg = null;
                    Item treasureSlot = DialogueManager.MasterDatabase.GetSlot(reward, "TreasureSlot");
                    // Rewards without a TreasureSlot use the bops prefab as is. The others use the
                    // prefab mapped to the treasure's item type and set the treasure's IconSlot
                    // sprite on a child named CompleteBG, which that prefab must contain.
                    if(treasureSlot == null)
                    {
                        rewardsBg = Instantiate(bopsPrefab, rewardsParentBG);
                    } else
                    {
                        ItemType type = Core.CoreHelper.GetItemType(treasureSlot);
                        rewardsBg = Instantiate(itemTypePrefabs[type], rewardsParentBG);

                        Sprite icon = CommonObjects.GetGlobalSprite(treasureSlot, "IconSlot");
                        GameObject iconSlot = rewardsBg.transform.Find("CompleteBG").gameObject;
                        Logging.GetComponent<UnityEngine.UI.Image>(iconSlot).sprite = icon;
                    }
                    
                    // Each reward plays its Complete state only when the gig is complete.
                    if(status == SideGigStatus.Complete)
                    {
                        Logging.GetComponent<Animator>(rewardsBg).Play("Complete");
                    }
                }
            }
            rightPanelContainer.Play("Side");
        }
    }
}
