/*
 * Menu list entry for one side gig. Load shows the gig's title from the gigs screen and turns on
 * the single status icon that matches the gig's Lua status variable. Selecting the entry shows
 * that gig on the main menu's gigs screen.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Field.UI
{
    using System.Collections.Generic;
    using Core;
    using Global.UI;
    using TMPro;
    
    public class SideGigMenuItem : MonoBehaviour, IMenuItem, ISelectHandler
    {
        [SerializeField] TextMeshProUGUI gigName;
        [SerializeField] List<GameObject> icons;
        
        Item sideGigEntity;
        
        public void Load<ItemType>(ItemType data)
        {
            var mainMenu = CommonObjects.GetMainMenuUI();
            // Load is generic, but the data is used only as an Item; any other type gives null
            // here.
            sideGigEntity = data as Item;
            
            UIHelper.SetText(gigName, mainMenu.gigs.GetGigTitle(sideGigEntity));

            // The Lua variable name is the gig's VariableSet field followed by ".Status", and its
            // integer value is cast to SideGigStatus.
            var status = (SideGigStatus) DialogueLua.GetVariable(sideGigEntity.LookupValue("VariableSet") + ".Status").AsInt;

            // disable all the icons by default
            foreach (var icon in icons)
            {
                // Every icon is switched off first, so after Load exactly one icon is active.
                icon.SetActive(false);
            }
            
            // turn on the one that corresponds to the side gig's status
            icons[(int) status].SetActive(true);
        }

        public void OnSelect(BaseEventData eventData)
        {
            CommonObjects.GetMainMenuUI().gigs.ShowSideGig(sideGigEntity);
        }
    }
}
