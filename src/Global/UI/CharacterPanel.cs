/*
 * Displays one party member, chosen by characterIndex, with a name, a portrait, a name image, life
 * and hype bars and regen indicators. LoadCharacter binds CharData to that party slot and hides
 * the panel when the slot is empty. UpdateCharacter pushes the bound member's current life and
 * hype and regen stats to the bars and indicators. Start calls LoadCharacter, and UpdateCharacter
 * can be called again whenever those values change.
 */
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Global.UI
{
    public class CharacterPanel : MonoBehaviour
    {
        [SerializeField] private LiveNumberBar lifeBar, hypeBar;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private Image portrait, charName;
        [SerializeField] private int characterIndex; // Which party slot this panel represents

        [SerializeField] private GameObject lifeRegenEffect, hypeRegenEffect;

        public PartyCharacter CharData { get; private set; }

        private void Start()
        {
            LoadCharacter();
        }

        /// <summary>
        ///     Restores a new character onto the UI.
        /// </summary>
        public void LoadCharacter()
        {
            Party party = CommonObjects.GetParty();
            // A party of 2 has slots 0 and 1, so index 2 hides the panel. Returning here leaves
            // CharData bound to any earlier character.
            if (characterIndex >= party.Chars.Count)
            {
                gameObject.SetActive(false);
                return;
            }
            // Reactivates a panel that an earlier call hid.
            gameObject.SetActive(true);

            PartyCharacter player = party.Chars[characterIndex];

            CharData = player;
            UIHelper.SetText(nameText, player.DisplayName);

            Sprite portraitSprite = player.GetCurrentPortrait();
            // A character without a current portrait shows the global blank sprite, so an old
            // portrait does not stay on screen.
            UIHelper.SetImageSprite(portrait, portraitSprite == null ? CommonObjects.GetGlobalUI().blankSprite : portraitSprite);
            UIHelper.SetImageSprite(charName, player.charNameImage);

            // The destinations are set before ForceValue is called on each bar.
            UpdateCharacter();

            lifeBar.ForceValue();
            hypeBar.ForceValue();
        }

        /// <summary>
        ///     Called anytime Battle modifies the current member's values.
        /// </summary>
        public void UpdateCharacter()
        {
            // CharData stays null until LoadCharacter binds a member.
            if (CharData != null)
            {
                lifeBar.SetDestination(CharData.CombatantRef.CurrentLife, CharData.CombatantRef.Current.MaxLife);
                hypeBar.SetDestination(CharData.CombatantRef.CurrentHype, CharData.CombatantRef.Current.MaxHype);

                // The indicators are optional fields. Each one shows only while its stat is above
                // zero.
                if (lifeRegenEffect != null) lifeRegenEffect.SetActive(CharData.CombatantRef.Current.GetStatByName("LifeRegen") > 0);
                if (hypeRegenEffect != null) hypeRegenEffect.SetActive(CharData.CombatantRef.Current.SpecialHypeRegen > 0);
            }
        }

        public void SetActiveChar(bool active)
            => Logging.GetComponent<Animator>(gameObject).SetBool("Selected", active);

        /// <summary>
        /// Needs a bound CharData.
        /// </summary>
        public void MerchClickChar()
            => CommonObjects.GetMainMenuUI().merch.ClickCharacter(CharData.CombatantRef);

        public void ClearPortrait()
            => portrait.sprite = CommonObjects.GetGlobalUI().blankSprite;
    }
}
