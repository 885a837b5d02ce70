/*
 * Maps effect polarities to colors read from dialogue variables, spawns effect animation prefabs
 * asynchronously and releases them, and opens or closes the keyboard and controller rebinding
 * windows. The rebinding windows pair with ConfigUI: ConfigUI hides itself and calls
 * ShowKeyboardWindow or ShowControllerWindow, and CloseBindingWindow finds that ConfigUI again to
 * fire its back trigger. currentEffectAnim holds only the most recently spawned effect, and that
 * is the one CleanupEffectAnimation releases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;

using PixelCrushers.DialogueSystem;

namespace Global.UI {
    public class GlobalUI : MonoBehaviour {
        [SerializeField]
        private EffectPolarityStringDictionary polarityColorVars;
        public MoneyDisplayUI moneyDisplay;
        public Sprite blankSprite;
        public GameObject keyboardWindow;
        public GameObject keyboardFirstFocus;
        public GameObject controllerWindow;
        public GameObject controllerFirstFocus;

        private GameObject currentEffectAnim;

        /// <summary>
        /// Takes the dialogue variable name assigned to the polarity, reads that variable's string
        /// value from the dialogue Lua environment and converts it to a Color with
        /// MathHelper.ToColor.
        /// </summary>
        public Color GetColor (ArticyEnums.EffectPolarity polarity) {
            return MathHelper.ToColor (DialogueLua.GetVariable (polarityColorVars [polarity]).AsString);
        }

        /// <summary>
        /// Waits for the prefab to be instantiated under parent, moves it to the world position and
        /// waits on its "Play" animation with the effect's lead-up time. With autoCleanup set, the
        /// instance is released after a further leadupTime seconds, or at once when leadupTime is
        /// zero or less.
        /// </summary>
        public IEnumerator PlayEffectAnimation (string effectAnimName, Transform parent, Vector3 position) {
            AsyncOperationHandle<GameObject> effectHandle = AssetLoader.InstantiateAsync (effectAnimName, parent);
            yield return effectHandle;
            var newAnim = effectHandle.Result;
            // Overwritten on each spawn, so an earlier effect that is still playing can no longer
            // be released through CleanupEffectAnimation.
            currentEffectAnim = newAnim;
            newAnim.transform.position = position;
            var effectAnim = Logging.GetComponent<EffectAnimation> (newAnim);
            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd (Logging.GetComponent<Animator> (newAnim), "Play", effectAnim.leadupTime);
            if (!effectAnim.autoCleanup) yield break;
            if (effectAnim.leadupTime > 0)
                StartCoroutine (CleanupEffectAnimationAfterDelay (effectAnim.leadupTime, newAnim));
            else
                AssetLoader.ReleaseInstance (newAnim);
        }

        private IEnumerator CleanupEffectAnimationAfterDelay (float delay, GameObject effectAnim) {
            yield return new WaitForSeconds (delay);
            AssetLoader.ReleaseInstance (effectAnim);
        }

        public void CleanupEffectAnimation () {
            AssetLoader.ReleaseInstance (currentEffectAnim);
        }

        public void ShowKeyboardWindow () {
            keyboardWindow.SetActive (true);
            keyboardWindow.transform.GetChild (0).gameObject.SetActive (true);
            UIHelper.SelectObject (keyboardFirstFocus);
        }

        public void ShowControllerWindow () {
            controllerWindow.SetActive (true);
            controllerWindow.transform.GetChild (0).gameObject.SetActive (true);
            UIHelper.SelectObject (controllerFirstFocus);
        }

        public void CloseBindingWindow () {
            keyboardWindow.SetActive (false);
            controllerWindow.SetActive (false);
            // The search includes inactive objects because ConfigUI hides itself before a
            // rebinding window opens.
            var configUI = FindObjectOfType<ConfigUI> (true);
            if (configUI != null) configUI.BackFromRebinding ();
        }
    }
}
