/*
 * Builds a dev quick-warp list from the MapWarp components in the loaded scenes and warps through
 * a chosen one. AddNewWarps copies each MapWarp not marked ignoreQuickWarp onto new components on
 * the quickWarps object. It keys the copies by destination object name in mapWarpsDict, groups
 * those names in areaWarpMap under the letters of the destination map name, and then fills the
 * area and exit dropdowns. Warp copies the chosen entry onto this object's own MapWarp and fires
 * its dialogue trigger. SkipCutsceneOld runs the rest of the current conversation's NPC chain
 * without showing it.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Field;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Global;
using System.Collections;

namespace DevMenu

{
    public class DevQuickWarps : MonoBehaviour
    {
        /// <summary>
        /// Maps each area name to a sorted list of destination object names. These list texts are
        /// also the keys into mapWarpsDict.
        /// </summary>
        public StringListStringDictionary areaWarpMap;
        /// <summary>
        /// Maps each destination object name to the copied MapWarp used when warping. There is one
        /// entry per name, so two warps with the same destination object share an entry.
        /// </summary>
        public StringMapWarpDictionary mapWarpsDict;

        public GameObject quickWarps;
        public TMP_Dropdown areaDropdown;
        public TMP_Dropdown exitsDropdown;

        public void AddNewWarps()
        {
            // Copies carry ignoreQuickWarp = true, so when later calls find them, the check below
            // skips them instead of copying them again.
            var mapWarps = FindObjectsOfType<MapWarp>();
            foreach (var mp in mapWarps)
            {
                if (!mp.ignoreQuickWarp)
                {
                    // No existing target key
                    if (!mapWarpsDict.ContainsKey(mp.destinationObject))
                    {
                        var newMp = quickWarps.AddComponent<MapWarp>();
                        newMp.changeFacing = mp.changeFacing;
                        newMp.facing = mp.facing;
                        newMp.destinationLayer = mp.destinationLayer;
                        newMp.destinationSortingLayer = mp.destinationSortingLayer;
                        newMp.destinationMap = mp.destinationMap;
                        newMp.destinationObject = mp.destinationObject;
                        newMp.destinationArea = mp.destinationArea;
                        newMp.indoorObject = mp.indoorObject;
                        newMp.indoorRoomObject = mp.indoorRoomObject;
                        newMp.indoors = mp.indoors;
                        newMp.ignoreQuickWarp = true;

                        // The area key keeps only letters; for example, a map named "Town2_B" is
                        // filed under "TownB".
                        var key = new string(mp.destinationMap.Where(c => char.IsLetter(c)).ToArray());
                        var value = mp.destinationObject;

                        AddWarp(key, value, newMp);
                    }
                    else
                    {
                        // For a known destination, the stored copy is refreshed from the current
                        // warp, so the most recently found values win.
                        var existingMp = mapWarpsDict[mp.destinationObject];
                        existingMp.changeFacing = mp.changeFacing;
                        existingMp.facing = mp.facing;
                        existingMp.destinationLayer = mp.destinationLayer;
                        existingMp.destinationSortingLayer = mp.destinationSortingLayer;
                        existingMp.destinationMap = mp.destinationMap;
                        existingMp.destinationObject = mp.destinationObject;
                        existingMp.destinationArea = mp.destinationArea;
                        existingMp.indoorObject = mp.indoorObject;
                        existingMp.indoorRoomObject = mp.indoorRoomObject;
                        existingMp.indoors = mp.indoors;
                        existingMp.ignoreQuickWarp = true;
                    }
                }
            }
            
            // The options are rebuilt each time. Areas are sorted by name, each area's exit list
            // is sorted in place, and then the exits of the first area are shown.
            areaDropdown.ClearOptions();
            
            var mapAreas = new List<string>(areaWarpMap.Keys);
            mapAreas.Sort();
            areaDropdown.AddOptions(mapAreas);

            foreach (var area in mapAreas)
            {
                areaWarpMap[area].Sort();
            }

            PopulateExits(0);
        }

        private void AddWarp(string area, string warpText, MapWarp newWarp)
        {
            if (!areaWarpMap.ContainsKey(area))
            {
                areaWarpMap[area] = new List<string>();
            }
            // A name is never added twice to the same area's list.
            if (!areaWarpMap[area].Contains(warpText))
            {
                areaWarpMap[area].Add(warpText);
            }
            // Shouldn't be a case where this doesn't exist in the first add, but I'll check anyway.
            if (!mapWarpsDict.ContainsKey(warpText))
                mapWarpsDict[warpText] = newWarp;
        }
        
        public void PopulateExits(int area)
        {
            exitsDropdown.ClearOptions();
            var selection = areaDropdown.options[area].text;
            exitsDropdown.AddOptions(areaWarpMap[selection]);
        }

        public void Warp()
        {
            // The shown caption text is used as the dictionary key, so an exit name missing from
            // mapWarpsDict throws KeyNotFoundException.
            var selection = exitsDropdown.captionText.text;
            var listing = mapWarpsDict[selection];

            // This object's own MapWarp is overwritten with the chosen entry's settings. Then its
            // DialogueSystemTrigger is fired with this transform as the interactor.
            var verify = GetComponent<MapWarp>();
            verify.changeFacing = listing.changeFacing;
            verify.facing = listing.facing;
            verify.destinationLayer = listing.destinationLayer;
            verify.destinationSortingLayer = listing.destinationSortingLayer;
            verify.destinationMap = listing.destinationMap;
            verify.destinationObject = listing.destinationObject;
            verify.destinationArea = listing.destinationArea;
            verify.indoorObject = listing.indoorObject;
            verify.indoorRoomObject = listing.indoorRoomObject;
            verify.indoors = listing.indoors;

            GetComponent<DialogueSystemTrigger>().Fire(transform);
        }

        public void SkipCutsceneOld()
        {
            var conversationState = DialogueManager.CurrentConversationState;
            if (conversationState != null)
            {
                // Starts at the destination of the first NPC response and loops: run the entry's
                // Lua script, play its sequence, then move to a child entry whose conditions are
                // true.
                var entry = conversationState.FirstNPCResponse.destinationEntry;

                bool hasNPCNext = true;
                while (hasNPCNext)
                {
                    Lua.Run(entry.userScript, DialogueDebug.logInfo, true);

                    DialogueManager.PlaySequence(entry.currentSequence);

                    hasNPCNext = false;
                    // All links are checked, and the last one whose condition passes becomes the
                    // next entry. The loop ends when none pass.
                    foreach (Link link in entry.outgoingLinks)
                    {
                        DialogueEntry childEntry = DialogueManager.MasterDatabase.GetDialogueEntry(link);
                        if (Lua.IsTrue(childEntry.conditionsString, DialogueDebug.logInfo, true))
                        {
                            entry = childEntry;
                            hasNPCNext = true;
                        }
                    }
                }

                // After the conversation closes, smooth camera follow is enabled both immediately
                // and again at the end of the frame through LOL.
                DialogueManager.ConversationController.Close();
                StartCoroutine(LOL());
                CommonObjects.EnableSmoothCameraFollow(true);
            }
        }

        IEnumerator LOL()
        {
            yield return new WaitForEndOfFrame();
            CommonObjects.EnableSmoothCameraFollow(true);
        }

        public void SwapInCombat()
        {
            CommonObjects.GetCombatMain().swapping.Swap(0);
        }
    }
}
