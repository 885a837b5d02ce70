/*
 * Keeps the field HUD in step with the party by reloading each character panel and the stock text
 * every frame while the UI object is active in the hierarchy. Start caches the party and fills the
 * panels once.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Global.UI;
using Core;

namespace Field.UI
{
    public class FieldVitalsUI : MonoBehaviour
    {
        Party party;

        [SerializeField] private GameObject UI;

        [SerializeField] private List<CharacterPanel> charPanels;

        [SerializeField] private TextMeshProUGUI stockText;

        #region Unity Hooks

        // Start is called before the first frame update
        private void Start()
        {
            party = CommonObjects.GetParty();
            RefreshPanels();
        }

        private void Update()
        {
            if (UI.activeInHierarchy)
            {
                RefreshPanels();
                UpdateStock();
            }
        }

        #endregion Unity Hooks

        private void RefreshPanels()
        {
            // The loop runs to activePartyMax, so charPanels must hold at least that many panels.
            for (int i = 0; i < party.activePartyMax; i++)
            {
                charPanels[i].LoadCharacter();
            }
        }

        private void UpdateStock()
        {
            stockText.SetText(party.GetStockText());
        }
    }
}
