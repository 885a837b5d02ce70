/*
 * Runs the pause menu. Show freezes game time, stops player movement, fills the character panels
 * and the money, band level, experience and stock text, and resets the gear, merch, quit and swap
 * views. Exit restores time and movement and resets cursor memory. Sibling components on the same
 * object (gear, gigs, merch, hot tips) are fetched once in Awake and exposed so they can be driven
 * through the shared Animator. A listener registered with the party refreshes the panels when
 * default portraits load. MenuAudio holds the sound event names used by the menus.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Global;
using Global.UI;
using Core;
using Combat.UI;
using Audio;
using FMODUnity;

namespace Field.UI
{
    [RequireComponent(typeof(Animator))]
    public class MainMenuUI : MonoBehaviour
    {
        [SerializeField] private GameObject mainMenu = null;
        [SerializeField] private GameObject firstItem = null;
        [SerializeField] private List<CharacterPanel> mainMenuCharPanels = null;
        [SerializeField] private TextMeshProUGUI currentStockText = null;
        [SerializeField] private TextMeshProUGUI currentBopsText = null;
        [SerializeField] private TextMeshProUGUI expValue = null;
        [SerializeField] private TextMeshProUGUI bandLevel = null;
        [SerializeField] private GameObject bandage = null;
        [SerializeField] private GameObject quitConfirmContainer = null;
        [SerializeField] private GameObject quitButton = null;
        [SerializeField] private DirectSwapUI directSwapUI = null;
        public Animator UIStateMachine { get; private set; }
        public GearUI gear { get; private set; }
        public MerchUI merch { get; private set; }
        public GigsUI gigs { get; private set; }
        public HotTipsUI hotTips { get; private set; }
        public ConfigUI configMenu;
        public FMODSoundEvents fmodPlayer { get; private set; }
        /// <summary>
        /// The object reselected when Show runs. It starts as firstItem and Exit resets it to
        /// firstItem, so a remembered position lasts only until the menu is exited.
        /// </summary>
        public GameObject CursorMemory { get; set; }
        public MenuAudio menuAudio;

        private FieldMain main;
        private Party party;
        /// <summary>
        /// Kept in a field so OnDestroy can remove the exact instance that Awake added to the
        /// party's listener list.
        /// </summary>
        private AssetLoadedCallback<Sprite> defaultPortraitListener;

        private void Awake() {
            fmodPlayer = CommonObjects.GetFMODSoundEvents();
            main = CommonObjects.GetFieldMain();
            party = CommonObjects.GetParty();
            CursorMemory = firstItem;
            UIStateMachine = GetComponent<Animator>();
            gear = GetComponent<GearUI>();
            gigs = GetComponent<GigsUI>();
            merch = GetComponent<MerchUI>();
            hotTips = GetComponent<HotTipsUI>();

            // Before a default portrait loads, the matching panel's portrait is cleared; after it
            // loads, every panel reloads.
            defaultPortraitListener = new AssetLoadedCallback<Sprite>();
            defaultPortraitListener.preCallback = OnPreDefaultPortraitLoaded;
            defaultPortraitListener.postCallback = OnPostDefaultPortraitLoaded;
            party.defaultPortraitListeners.Add(defaultPortraitListener);
        }

        /*Subscribe to and Unsubscribe from Events*/
        private void OnDestroy() {
            party.defaultPortraitListeners.Remove(defaultPortraitListener);
        }
        void OnPreDefaultPortraitLoaded(GameObject caller) {
            PartyCharacter partyChar = caller.GetComponent<PartyCharacter>();
            // The panel list is indexed by the caller's characterIndex, so panel order must match
            // character indices.
            mainMenuCharPanels[partyChar.characterIndex].ClearPortrait();
        }
        void OnPostDefaultPortraitLoaded(GameObject caller, Sprite asset) {
            foreach (CharacterPanel panel in mainMenuCharPanels) {
                // Every panel reloads, not only the caller's, because this callback does not pick
                // a panel.
                panel.LoadCharacter();
            }
        }

        public void PopUp() {
            fmodPlayer.PlayEvent(menuAudio.menuSound);
            // Opening is requested through the Animator trigger rather than by calling Show
            // directly.
            UIStateMachine.SetTrigger("MainMenuButton");
        }
        public void Show() {
            // A timeScale of 0 halts scaled-time updates and WaitForSeconds while the menu is
            // open; Exit sets it back to 1.
            Time.timeScale = 0;
            main.player.FlagMovement(false);

            Party party = CommonObjects.GetParty();

            mainMenu.SetActive(true);
            foreach (CharacterPanel panel in mainMenuCharPanels) {
                panel.LoadCharacter();
            }
            UpdateCurrentStock();

            // Selection runs through a UIHelper coroutine and restores the remembered cursor
            // target.
            StartCoroutine(UIHelper.ActivateThenSelect(CursorMemory));

            UIHelper.SetText(currentBopsText, party.money.ToString());
            UIHelper.SetText(bandLevel, party.GetBandLevelString());
            // Shows the value GetNextEXP returns for the current experience, not the raw
            // experience total.
            UIHelper.SetText(expValue, party.GetNextEXP(party.experience).ToString());

            bandage.SetActive(DialogueLua.GetVariable("Dream.PokChampDefeated").AsBool);

            // The gear view is hidden and reset to character 0 each time the menu opens, including
            // its details, band level and cursor memory.
            gear.Hide();
            gear.charSelector.LoadPanels();
            gear.charSelector.SetActiveCharacter(0);
            gear.perfWindow.ResetDetails();
            gear.DisplayBandLevel();
            gear.ResetCursorMemory();

            merch.Hide();

            quitConfirmContainer.SetActive(false);
            directSwapUI.Hide();
        }
        public void Exit() {
            // Restores normal speed of 1, whatever timeScale was before Show.
            Time.timeScale = 1;
            UIHelper.SelectObject(null);
            main.player.FlagMovement(true);
            Hide();
            // Cursor memory returns to the first item, so the next opening starts from the top.
            CursorMemory = firstItem;
            gear.ResetCursorMemory();
        }
        public void Hide() {
            mainMenu.SetActive(false);
        }
        public void HideAfterOneFrame() {
            StartCoroutine(HideAfterOneFrameCoroutine());

        }
        IEnumerator HideAfterOneFrameCoroutine() {
            // Hiding waits until the end of the current frame.
            yield return new WaitForEndOfFrame();
            Hide();
        }
        public void UpdateCurrentStock() {
            // One stock string feeds both the main menu label and the merch window label, so they
            // always match.
            StringBuilder stock = party.GetStockText();
            currentStockText.SetText(stock);
            merch.currentStockText.SetText(stock);
        }
        public void ShowQuitMenu() {
            quitConfirmContainer.SetActive(true);
            UIHelper.SelectObject(quitButton);
        }
    }

    /// <summary>
    /// Sound event names that the menus pass to FMODSoundEvents.PlayEvent, set per instance in the
    /// inspector.
    /// </summary>
    public class MenuAudio : MonoBehaviour
    {
        public string confirmSound;
        public string cancelSound;
        public string menuSound;
        public string merchUseSound;
        public string beatBoostSound;
        public string purchaseSound;
        public string failSound;
        public string equipSound;
    }
}
