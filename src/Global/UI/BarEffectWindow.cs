/*
 * Fills a popup describing what a stave action does, using Dialogue System database items. Load
 * follows action to StaveActionSlot, then to the first of BarEffect, MeasureEffect and
 * MeasureEffectModifier that exists, in that order. The window hides itself when the action or
 * slot is missing, when none of the three effects exists, or when a bar or measure effect has
 * ShowBarEffectWindow false. A measure effect loads an animated prefab through Addressables into
 * iconParent, while a modifier turns on a preset icon. staveLoadVersion is shared between Load and
 * the coroutine, so a load that finishes after a newer Load is discarded.
 */
using System.Collections;
using ArticyEnums;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace Global.UI
{ 
    public class BarEffectWindow : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI effectName;
        [SerializeField] private Image namePanel;
        [SerializeField] private Transform iconParent;
        [SerializeField] private TextMeshProUGUI amountText;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private GameObject rangeWindow;
        [SerializeField] private ModifierGameObjectDictionary modIcons;

        private int staveLoadVersion;

        public void Load(Item action)
        {
            if (action == null) // Hide bar
            {
                gameObject.SetActive(false);
                return;
            }
            
            Item slot = DialogueManager.MasterDatabase.GetSlot(action, "StaveActionSlot");

            if (slot == null) // Definitely not a valid action
            {
                gameObject.SetActive(false);
                return;
            }

            // The version is bumped before Clear. Any coroutine still loading for an earlier
            // action then sees a mismatch and releases its handle instead of adding to the cleared
            // parent.
            staveLoadVersion++;
            Clear();

            Item barEffect = DialogueManager.MasterDatabase.GetSlot(slot, "BarEffect");
            Item measureEffect = DialogueManager.MasterDatabase.GetSlot(slot, "MeasureEffect");
            Item measureEffectModifier = DialogueManager.MasterDatabase.GetSlot(slot, "MeasureEffectModifier");

            // The object is activated before StartCoroutine below, which Unity refuses on an
            // inactive GameObject.
            gameObject.SetActive(true);
            // The range window shows for measure effects and modifiers, meaning whenever there is
            // no bar effect.
            rangeWindow.SetActive(barEffect == null);
            // The slot's EffectRangeMax of 3 shows as "x3". This is set even when the window hides
            // itself further down.
            amountText.text = "x" + slot.LookupInt("EffectRangeMax");

            // Every modifier icon is switched off first, so only the current modifier's icon, if
            // any, ends up on.
            foreach (var mod in modIcons)
            {
                mod.Value.SetActive(false);
            }
            
            Item effect = null;

            if (barEffect != null)
            {
                effect = barEffect;
                if (!effect.LookupBool("ShowBarEffectWindow"))
                {
                    // If it shouldn't be displayed, hide the bar window
                    gameObject.SetActive(false);
                    return;
                }
            }
            else if (measureEffect != null)
            {
                effect = measureEffect;
                if (!effect.LookupBool("ShowBarEffectWindow"))
                {
                    gameObject.SetActive(false);
                    return;
                }
                
                string animLoc = effect.LookupValue("MeasureAnimation");
                // Only measure effects load an animation. Bar effects and modifiers show no
                // animated icon.
                StartCoroutine(LoadStaveEffectThenPlay(animLoc, iconParent));
                
            }
            else if (measureEffectModifier != null)
            {
                effect = measureEffectModifier;
                ModBehavior mod = effect.GetModBehavior();
                modIcons[mod].SetActive(true);
            }
            else // Shouldn't even exist..
            {
                gameObject.SetActive(false);
                return;
            }
            

            // Once effect is declared through the cloudy logic above, load its other dependencies
            LoadCommon(effect);
            
        }

        public void LoadCommon(Item effect)
        {
            effectName.text = effect.LookupValue("DisplayName");
            description.text = effect.LookupValue("EffectText");

            EffectPolarity polarity = effect.GetPolarity();
            // With polarity None, namePanel keeps whatever color the previous effect gave it.
            if (polarity != EffectPolarity.None)
                namePanel.color = CommonObjects.GetGlobalUI().GetColor(polarity);
        }


        /// <summary>
        /// Destroys the animation instances earlier loads placed under iconParent.
        /// </summary>
        public void Clear()
            => iconParent.gameObject.ClearChildren();

        private IEnumerator LoadStaveEffectThenPlay(string effectAnim, Transform root)
        {
            // Each call keeps its own handle; a load superseded by a later Load is released,
            // otherwise the handle is handed to the instance's AddressableInstance.
            int version = staveLoadVersion;
            AsyncOperationHandle<GameObject> handle = AssetLoader.LoadAssetAsync<GameObject>(effectAnim);
            // Yielding the handle suspends the coroutine until the asset load completes.
            yield return handle;
            if (version != staveLoadVersion)
            {
                Addressables.Release(handle);
                yield break;
            }
            GameObject animInstance = Instantiate(handle.Result, root);

            if (animInstance != null)
            {
                animInstance.transform.localPosition = Vector3.zero;
                Logging.GetComponent<AnimationEvents>(animInstance).Silence();
                Logging.GetComponent<AddressableInstance>(animInstance).PrefabHandle = handle;
                Animator anim = Logging.GetComponent<Animator>(animInstance);
                // Unscaled time keeps the loop playing even while Time.timeScale is zero.
                anim.updateMode = AnimatorUpdateMode.UnscaledTime;
                anim.Play("Loop");
            }
        }
    }
}
