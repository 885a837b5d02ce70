/*
 * Runs the fast-travel menu. Show titles it with the current location, fills the list with the
 * destinations that fastTravel returns for that location, clears selection, and selects the first
 * entry one second later. Selecting an entry calls LoadDestination, which loads that entry's
 * screenshot from disk. A Cancel press while the menu is active plays the back sound and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Field.UI
{
    public class FastTravelUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI currentLocationName;
        [SerializeField] private MenuList fastTravelList;
        [SerializeField] private RawImage screenshot;

        private Player input;

        #region Unity hooks

        private void Awake()
        {
            input = ReInput.players.GetPlayer(0);
        }

        #endregion Unity hooks

        public void Show(FastTravelDestination currentLocation)
        {
            UIHelper.SetText(currentLocationName, currentLocation.AreaEntity.LookupValue("DisplayName"));

            gameObject.SetActive(true);

            var destinations = CommonObjects.GetFieldMain().fastTravel.GetActiveFastTravelDestinations(currentLocation);
            GameObject firstItem = fastTravelList.Load(destinations);
            // Selection is cleared first, so no entry is focused during the delay.
            UIHelper.SelectObject();
            StartCoroutine(SelectAfterDelay(firstItem));
        }

        private IEnumerator SelectAfterDelay(GameObject menuItem)
        {
            // WaitForSeconds uses scaled time, so a time scale of 0 delays this selection
            // indefinitely.
            yield return new WaitForSeconds(1.0f);
            UIHelper.SelectObject(menuItem);
        }

        public void Hide()
        {
            // Sends "ExitTreasure" to any waiting sequence, then clears selection before the menu
            // is deactivated.
            Sequencer.Message("ExitTreasure");
            UIHelper.SelectObject();
            gameObject.SetActive(false);
        }

        public void LoadDestination(FastTravelDestination dest)
        {
            // A screenshotFilename of "a.png" resolves to streamingAssetsPath +
            // "/FastTravel/a.png". File.ReadAllBytes throws if that file is absent.
            byte[] bytes = File.ReadAllBytes(Application.streamingAssetsPath + "/FastTravel/" + dest.screenshotFilename);
            // The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
            // image. Each call creates a new texture.
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            screenshot.texture = tex;
        }

        // Update is called once per frame
        private void Update()
        {
            // Update runs only while this object is active, so Cancel is only heard while the menu
            // is shown.
            if (input.GetButtonDown("Cancel"))
            {
                CommonObjects.GetFMODSoundEvents().PlayEvent("BackButton");
                Hide();
            }
        }
    }
}
