/*
 * Loads a bundled save chosen from a dropdown. The selected text asset is deserialised and
 * applied, and any existing FieldMain-tagged object is destroyed. Then the Field scene is loaded,
 * along with the scene named by Common.LastWarpDestination.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;
using Global;
using PixelCrushers;
using PixelCrushers.DialogueSystem;

namespace DevMenu
{
    public class DevLoadBreadcrumb : MonoBehaviour
    {
        // Drop-down to select a breadcrumb
        public TMP_Dropdown breadcrumbs;
        // List of saves to choose from
        public List<TextAsset> breadcrumbSaves;

        public string fileRootPath;

        private void Awake()
        {
            // Options are added in list order, so a dropdown index maps straight to the same index
            // in breadcrumbSaves.
            breadcrumbs.AddOptions(breadcrumbSaves.ConvertAll(bs => bs.name));
        }

        public void LoadBreadcrumb()
        {
            SaveSystem.ApplySavedGameData(SaveSystem.Deserialize<SavedGameData>(breadcrumbSaves[breadcrumbs.value].text));

            var oldFieldMain = GameObject.FindWithTag("FieldMain");
            if (oldFieldMain != null)
                GameObject.Destroy(oldFieldMain);

            CommonObjects.GetGlobal().StartCoroutine(CommonObjects.GetGlobal().assetLoader.LoadSceneAsync("Field"));
            // The destination is read after the save has been applied, so it comes from the loaded
            // data.
            CommonObjects.GetGlobal().gameSaver.LoadScene(DialogueLua.GetVariable("Common.LastWarpDestination").AsString);
        }
    }
}
