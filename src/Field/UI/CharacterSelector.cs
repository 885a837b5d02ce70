/*
 * Tracks which party member is selected on the gear screen and mirrors that choice onto its
 * panels. Swap moves CharIndex through Party.NextChar and highlights the matching panel. It then
 * loads that character into the gear screen and refreshes the character window's portrait.
 * GetSelectedCharacter resets an out-of-range index to 0, so a smaller party still returns a
 * member.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Field.UI
{
    public class CharacterSelector : MonoBehaviour
    {
        [SerializeField] private List<CharacterSelectorPanel> panels;

        /// <summary>
        /// The same value indexes both panels and party.Chars, so panel order must follow party
        /// order.
        /// </summary>
        public int CharIndex { get; private set; }

        #region Unity Hooks

        // Start is called before the first frame update
        private void Start()
        {
            CharIndex = 0;
        }

        #endregion Unity Hooks

        public void LoadPanels()
        {
            foreach (CharacterSelectorPanel panel in panels)
            {
                panel.Load();
            }
        }

        public void ClearPanel(int index)
        {
            // Only the portrait is blanked; the name graphic and highlight stay as they were.
            panels[index].portrait.sprite = CommonObjects.GetGlobalUI().blankSprite;
        }

        public void SetActiveCharacter(int pos)
        {
            foreach (CharacterSelectorPanel panel in panels)
            {
                panel.SetActiveChar(false);
            }

            // Every panel is switched off before the chosen one is switched on, so only one stays
            // highlighted. A pos outside the list throws.
            panels[pos].SetActiveChar(true);
        }

        public void Swap(int dir)
        {
            var party = CommonObjects.GetParty();
            CharIndex = party.NextChar(CharIndex, dir);
            SetActiveCharacter();
            var mainMenuUI = CommonObjects.GetMainMenuUI();
            mainMenuUI.gear.charWindow.SwapLoad();
        }

        public PartyCharacter GetSelectedCharacter()
        {
            var chars = CommonObjects.GetParty().Chars;
            // With CharIndex 3 and two members the index falls back to 0 and the first member is
            // returned.
            if (CharIndex < 0 || CharIndex >= chars.Count)
                CharIndex = 0;

            return chars[CharIndex];
        }

        public void SetActiveCharacter()
        {
            SetActiveCharacter(CharIndex);
            MainMenuUI mainMenuUI = CommonObjects.GetMainMenuUI();
            mainMenuUI.gear.LoadCharacter(GetSelectedCharacter());
        }
    }
}
