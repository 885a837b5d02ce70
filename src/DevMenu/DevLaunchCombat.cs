/*
 * Dev menu launcher for battles. It unloads any loaded Combat scene, pauses the main music and
 * starts a battle through the field combat bridge. The troop and background come from the selected
 * dropdown texts, used as addressable keys. SameFrame sets up a debug fight before launching.
 */
using UnityEngine;
using System.Collections.Generic;
using Combat;
using Global;
using UnityEngine.AddressableAssets;
using PixelCrushers.DialogueSystem;
using Global.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace DevMenu

{
    public class DevLaunchCombat : MonoBehaviour
    {
        public TMP_Dropdown troopDropdown;
        public TMP_Dropdown backgroundDropdown;

        public string troopPath;
        public string backgroundPath;
        public string sameFrameTroop;

        public void LaunchCombat()
        {
            if (SceneHelper.IsSceneLoaded("Combat"))
                SceneManager.UnloadSceneAsync("Combat");

            CommonObjects.GetGlobal().mainMusicPlayer.PauseMusic();
            var troopRef = new AssetReferenceGameObject(troopDropdown.options[troopDropdown.value].text);
            var backgroundRef = new AssetReferenceGameObject(backgroundDropdown.options[backgroundDropdown.value].text);
            CommonObjects.GetFieldCombatBridge().StartCombat(null, troopRef, backgroundRef);
        }

        public void SameFrame()
        {
            CommonObjects.GetDamageCalc().initialCharTimeOffsetRange = Vector2.zero;
            // Each call appends another option, and the selection then moves to the last one, so
            // the newly added troop is the one launched.
            troopDropdown.AddOptions(new List<TMP_Dropdown.OptionData> { new TMP_Dropdown.OptionData(this.sameFrameTroop) });

            // Add a dropdown option with an enemy to debug on 
            troopDropdown.value = troopDropdown.options.Count - 1;
            // Overwrites the Speed field of the "[Enemy] Python" entry with the string "35". This
            // edits the loaded master database entry itself, not a copy.
            DialogueManager.MasterDatabase.GetItem("[Enemy] Python").fields.Find(field => field.title == "Speed").value = "35";

            LaunchCombat();
        }

        public void ResetAchievements()
        {
            CommonObjects.GetGlobal().gamestoreManager.ResetAchievements();
        }
    }
}
