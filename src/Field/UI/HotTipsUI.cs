/*
 * Shows a single hot tip (name, text and an optional video clip) and a menu listing the tips the
 * player has unlocked. Show fills the text, activates the object, keeps the continue button off
 * for one second and sets the tip's Lua flag. ShowMenu later filters the ordered tip list by those
 * same flags, so a tip appears in the menu only after Show or SetVariable has run for it.
 * ShowPopup adds a video clip that loads asynchronously, and its handle is released when the
 * component is disabled.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UIElements;
using UnityEngine.Video;



using Global;
using Global.UI;
namespace Field.UI
{
    
    public class HotTipsUI : MonoBehaviour
    {
        [SerializeField] private VideoPlayer videoPlayer = null;
        [SerializeField] private TextMeshProUGUI tipName = null;
        [SerializeField] private TextMeshProUGUI description = null;
        [SerializeField] private MenuList tipsList = null;
        [SerializeField] private StealFocus continueButton = null;
        [SerializeField] private GameObject window = null;

        /// <summary>
        /// Handle for the clip loaded by ShowPopup, kept so OnDisable can release the loaded asset.
        /// </summary>
        AsyncOperationHandle<VideoClip> popupClipHandle;
        
        private void OnDisable() { 
            AssetLoader.Release(popupClipHandle);
        }


        public void Show(Item hotTipItem, bool fullDescription) {
            UIHelper.SetText(tipName, hotTipItem.LookupValue("DisplayName"));
            string effectText = hotTipItem.LookupValue("EffectText");
            string flavorText = hotTipItem.LookupValue("FlavorText");
            string toSet;
            // Flavor text replaces effect text only when the full description is asked for and
            // flavor text exists; an empty flavor text falls back to effect text even in full
            // mode.
            if (fullDescription && !string.IsNullOrEmpty(flavorText)) {
                toSet = flavorText;
            } else {
                toSet = effectText;
            }
            UIHelper.SetText(description, toSet);

            // The continue button stays disabled for the first second the tip is shown;
            // FocusContinueAfterDelay turns it back on.
            if (continueButton != null) {
                continueButton.enabled = false;
            }

            // Activation must come before StartCoroutine, because Unity will not start a coroutine
            // on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(FocusContinueAfterDelay());
            SetVariable(hotTipItem);
        }
        IEnumerator FocusContinueAfterDelay() {
            yield return new WaitForSeconds(1f);
            if (continueButton != null) {
                continueButton.enabled = true;
            }
        }
        public void SetVariable(Item hotTipItem) {
            // The key is "HotTips." plus the item's HotTipVariable field, the same key ShowMenu
            // reads. For example, a field value of X gives HotTips.X.
            DialogueLua.SetVariable("HotTips." + hotTipItem.LookupValue("HotTipVariable"), true);
        }
        public void Hide() {
            Sequencer.Message("ExitTreasure");
            UIHelper.SelectObject(null);
            gameObject.SetActive(false);
            videoPlayer.clip = null;
            UIHelper.ClearRenderTexture(videoPlayer.targetTexture);
        }
        /// Hot Tips Menu
        public void ShowMenu() {
            // Keeps the database's hot-tip ordering and drops each tip whose Lua flag is not true.
            List<Item> hotTips = DialogueManager.MasterDatabase.GetStrip("Orderings", "HotTipsOrdering")
                .Where(hotTip => DialogueLua.GetVariable("HotTips." + hotTip.LookupValue("HotTipVariable")).AsBool)
                .ToList();
            tipsList.Load(hotTips);
            StartCoroutine(DelayThenShowMenu());
        }
        IEnumerator DelayThenShowMenu() {
            // The window becomes active only at the end of the frame in which the list was loaded.
            yield return new WaitForEndOfFrame();
            window.SetActive(true);
        }
        public void HideMenu() {
            window.SetActive(false);
            videoPlayer.clip = null;
            // Removes the list entries, so the next ShowMenu builds them again.
            tipsList.gameObject.ClearChildren();
            UIHelper.ClearRenderTexture(videoPlayer.targetTexture);
        }

        public void ShowPopup(Item tipEntity) {
            Show(tipEntity, false);
            string videoFilename = tipEntity.LookupValue("VideoFileName");
            var clipRef = CommonObjects.GetGlobal().assetLoader.GetVideoClipRef(videoFilename);
            // The clip arrives asynchronously: the text is already visible, and Completed hands
            // the clip to the player once loading finishes.
            popupClipHandle = Addressables.LoadAssetAsync<VideoClip>(clipRef);
            popupClipHandle.Completed += handle => PlayVideo(handle.Result);
        }


        public void PlayVideo(VideoClip tipClip) {
            videoPlayer.clip = tipClip;
        }
    }
}
