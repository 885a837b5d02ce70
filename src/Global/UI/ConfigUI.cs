using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Global.UI {
    /// <summary>
    /// UI class which controls the interface of the config menu options. 
    /// Also carries the functionalities of the back button to go to the previous menu page.
    /// </summary>
    public class ConfigUI : MonoBehaviour {
        [SerializeField]
        private Toggle fullscreenCheckbox;
        [SerializeField]
        private TMP_Dropdown resolutionDropdown;
        [SerializeField]
        private TMP_Dropdown qualityDropdown;
        [SerializeField]
        private Toggle vSyncCheckbox;
        [SerializeField]
        private Slider musicVolume;
        [SerializeField]
        private Slider sfxVolume;
        [SerializeField]
        private Slider voiceVolume;
        [SerializeField]
        private GameObject keyboardButton;
        [SerializeField]
        private GameObject controllerButton;
        [SerializeField]
        private Animator stateMachine;

        /// <summary>
        /// Gameobject that stores a reference to the different graphical settings. 
        /// Here this is used to update the interface after changing the different configuration settings.
        /// </summary>
        private ConfigSettings config;

        /// <summary>
        /// Stores the currently selected option in the config menu panel.
        /// This is used to remember which object has been selected before transitioning between adjacent pages in the config menu panel.
        /// This way when a sub-menu page is closed it is easier to go back to the previously selected option.
        /// </summary>
        private GameObject cursorMemory;

        /// <summary>
        /// The first time the panel is shown, the cursor starts on the fullscreen checkbox.
        /// </summary>
        private void Awake() {
            ResetCursorMemory ();
        }

        /// <summary>
        /// Settings are loaded before activation, so the controls already hold current values when
        /// the remembered object is selected.
        /// </summary>
        public void Show () {
            LoadConfigSettings ();
            this.gameObject.SetActive(true);
            UIHelper.SelectObject (cursorMemory);
        }

        public void Hide () {
            this.gameObject.SetActive (false);
        }

        /// <summary>
        /// Resets the cursor to the fullscreen checkbox.
        /// </summary>
        public void ResetCursorMemory () {
            cursorMemory = fullscreenCheckbox.gameObject;
        }

        /// <summary>
        /// The rebind button is remembered so the next Show puts the cursor back on it.
        /// </summary>
        public void ClickKeyboardRebind () {
            stateMachine.SetTrigger ("Rebinding");
            Hide ();
            CommonObjects.GetGlobalUI ().ShowKeyboardWindow ();
            cursorMemory = keyboardButton;
        }
        
        public void ClickControllerRebind () {
            stateMachine.SetTrigger ("Rebinding");
            Hide ();
            CommonObjects.GetGlobalUI ().ShowControllerWindow ();
            cursorMemory = controllerButton;
        }


        /// <summary>
        /// Called from GlobalUI.CloseBindingWindow when a binding window closes.
        /// </summary>
        public void BackFromRebinding () {
            stateMachine.SetTrigger ("BackButton");
        }

        /// <summary>
        /// Loads the different parameters of the game configuration into the UI.
        /// Run when the game configuration panel is first loaded.
        /// </summary>
        private void LoadConfigSettings () {
            config = CommonObjects.GetGlobal ().config;
            // Clearing first keeps repeated calls to Show from piling up duplicate options.
            resolutionDropdown.ClearOptions ();
            resolutionDropdown.AddOptions (
                config.supportedResolutions.ConvertAll ((res) => {
                    return new TMP_Dropdown.OptionData (res.width.ToString () + "x" + res.height.ToString ());
                })
            );
            qualityDropdown.ClearOptions ();
            qualityDropdown.AddOptions (
                QualitySettings.names.ToList ().ConvertAll ((quality) => {
                    return new TMP_Dropdown.OptionData (quality);
                }));
            // The WithoutNotify setters keep loading from firing the change handlers, which would
            // reapply settings and save the file again.
            fullscreenCheckbox.SetIsOnWithoutNotify (config.borderless);
            
            vSyncCheckbox.SetIsOnWithoutNotify (config.vSync);
            // Set after the options are rebuilt. The index must be inside supportedResolutions.
            resolutionDropdown.SetValueWithoutNotify (config.resolutionIndex);
            qualityDropdown.SetValueWithoutNotify (config.qualityIndex);
            musicVolume.SetValueWithoutNotify (config.musicVolume);
            sfxVolume.SetValueWithoutNotify (config.sfxVolume);
            voiceVolume.SetValueWithoutNotify (config.voiceVolume);
        }

        /// <summary>
        /// Switches between fullscreen and windowed mode.
        /// </summary>
        public void EnableFullscreen (bool enabled) {
            // Every handler follows the same order: store the value, apply it, then save. Each
            // change is written to the file at once.
            config.borderless = enabled;
            config.ApplyResolutionSettings ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Apply the currently selected resolution from the UI.
        /// </summary>
        /// <param name="resolutionIndex">Index of the resolution selected from the resolution dropdown list.</param>
        public void ApplyResolution (int resolutionIndex) {
            config.resolutionIndex = resolutionIndex;
            config.ApplyResolutionSettings ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Apply the currently selected quality setting from the UI.
        /// </summary>
        /// <param name="qualityIndex">Index of the quality setting selected from the quality dropdown list.</param>
        public void ApplyQuality (int qualityIndex) {
            config.qualityIndex = qualityIndex;
            config.ApplyQuality ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Switches between v-sync enabled and v-sync disabled.
        /// </summary>
        /// <param name="enabled">If true, enables v-sync. Otherwise, disables v-sync.</param>
        public void EnableVSync (bool enabled) {
            config.vSync = enabled;
            config.ApplyVSync ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Sets the music volume globally.
        /// </summary>
        /// <param name="volume">Volume level for the game music. Minimum of 0, maximum of 100.</param>
        public void SetMusicVolume (float volume) {
            // The cast truncates, so a slider value of 49.7 is stored as 49.
            config.musicVolume = (int) volume;
            config.ApplyMusicVolume ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Sets the sound effects volume globally.
        /// </summary>
        /// <param name="volume">Volume level for the game sound effects. Minimum of 0, maximum of 100.</param>
        public void SetSFXVolume (float volume) {
            config.sfxVolume = (int) volume;
            config.ApplySFXVolume ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Sets the voice audio volume globally.
        /// </summary>
        /// <param name="volume">Volume level for the game voice audio. Minimum of 0, maximum of 100.</param>
        public void SetVoiceVolume (float volume) {
            config.voiceVolume = (int) volume;
            config.ApplyVoiceVolume ();
            config.SaveConfigFile ();
        }

        /// <summary>
        /// Used to disable and re-enable the <c>fullScreenCheckbox</c> if its values were changed but still want to toggle it in the editor.
        /// </summary>
        public void SyncFullscreenCheckbox () {
            // Shows the stored value again without running EnableFullscreen.
            fullscreenCheckbox.SetIsOnWithoutNotify (config.borderless);
        }

        
    }
}
