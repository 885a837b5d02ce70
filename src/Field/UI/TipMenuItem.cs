/*
 * Menu entry for one hot tip. Load sets its displayed name, and selecting it shows the tip and
 * plays its video. The first select loads the clip through Addressables, and later selects reuse
 * the same handle. The active flag, set on select and cleared on deselect, stops a load that
 * finishes late from playing the video after the entry has lost selection. The handle is released
 * when the entry is destroyed.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Global;

namespace Field.UI
{
    using Core;
    using UnityEngine.AddressableAssets;
    using UnityEngine.ResourceManagement.AsyncOperations;
    using UnityEngine.Video;
    using Global.UI;
    using TMPro;

    public class TipMenuItem : MonoBehaviour, IMenuItem, ISelectHandler, IDeselectHandler
    {
        [SerializeField] TextMeshProUGUI tipName;
        Item tipEntity;
        AsyncOperationHandle<VideoClip> clipHandle;
        /// <summary>
        /// True between OnSelect and OnDeselect; the load callback reads it.
        /// </summary>
        bool active;
        
        public void Load<ItemType>(ItemType data)
        {
            tipEntity = data as Item;
            UIHelper.SetText(tipName, tipEntity.LookupValue("DisplayName"));
        }

        public void OnSelect(BaseEventData eventData)
        {
            var ui = CommonObjects.GetMainMenuUI();
            active = true;
            ui.hotTips.Show(tipEntity, true);
            
            // A default handle is not valid, so only the first select starts a load.
            if (!clipHandle.IsValid())
            {
                var clipFileName = tipEntity.LookupValue("VideoFileName");
                var clipRef = CommonObjects.GetGlobal().assetLoader.GetVideoClipRef(clipFileName);
                clipHandle = Addressables.LoadAssetAsync<VideoClip>(clipRef);
                // The callback checks active when the load finishes, so a video plays only if this
                // entry is still selected.
                clipHandle.Completed += (h) =>
                {
                    if (active)
                    {
                        ui.hotTips.PlayVideo(h.Result);
                    }
                };
            }
            else
            {
                // If a load is still running on a reselect, nothing plays here; the earlier
                // Completed callback plays the clip when it finishes, because active is true
                // again.
                if (clipHandle.IsDone)
                {
                    ui.hotTips.PlayVideo(clipHandle.Result);
                }
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            active = false;
        }

        void OnDestroy()
        {
            // Hands the clip handle to AssetLoader.Release when the entry is destroyed.
            AssetLoader.Release(clipHandle);
        }
    }
}
