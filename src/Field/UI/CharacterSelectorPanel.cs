/*
 * Shows the portrait and name graphic of the party member at a fixed slot and hides itself when
 * the party has no one there. Load caches the Animator that SetActiveChar uses, so Load has to run
 * first.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Field.UI
{
    [RequireComponent(typeof(Animator))]
    public class CharacterSelectorPanel : MonoBehaviour
    {
        public Image portrait;
        [SerializeField] private Image nameGraphic;
        [SerializeField] private int charSlot;
        [SerializeField] private string activeBoolParam;

        private Party party;
        private Animator anim;

        public void Load()
        {
            party = CommonObjects.GetParty();
            anim = GetComponent<Animator>();

            // With charSlot 2 and two members, Count 2 <= 2, so the panel is hidden.
            if (party.Chars.Count <= charSlot)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            PartyCharacter character = party.Chars[charSlot];

            portrait.sprite = character.GetCurrentPortrait();
            nameGraphic.sprite = character.charNameImage;
        }

        public void SetActiveChar(bool active)
        {
            // Panels whose Animator is inactive, such as hidden ones, are skipped.
            if (anim.isActiveAndEnabled)
                anim.SetBool(activeBoolParam, active);
        }
    }
}
