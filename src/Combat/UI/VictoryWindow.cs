/*
 * Shows the rewards after a battle and runs the continue flow. Show stores the dropped beats and
 * fills in EXP and gold. AnimateEXP starts the bar and enables Continue. Each click on Continue
 * first snaps a moving bar to its target. Only a click made after the bar has settled hides the
 * window, shows each beat in the treasure UI one at a time, and then turns on the troop's exit
 * cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using Field;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Combat.UI
{
    public class VictoryWindow : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI victoryEXP;
        [SerializeField]
        private TextMeshProUGUI victoryGold;

        [SerializeField]
        private ExperienceBar EXPBar;
        [SerializeField]
        private Button victoryContinue;

        [SerializeField] private string currencySymbol;

        [SerializeField] private CombatMain main;

        public void Show(int EXP, int gold, List<Item> beatsArg)
        {
            this.beats = beatsArg;
            gameObject.SetActive(true);
            UIHelper.SetText(this.victoryEXP, EXP.ToString());
            UIHelper.SetText(this.victoryGold, this.currencySymbol + gold.ToString());
        }

        public void AnimateEXP(float partyExp)
        {
            EXPBar.SetDestination(partyExp);
            victoryContinue.interactable = true;
        }

        /// <summary>
        /// Returns whether the bar was still moving before it was forced, so a click during the
        /// animation only finishes the animation.
        /// </summary>
        public bool ForceEXP()
        {
            bool bHasMovedValue = EXPBar.IsMoving();
            EXPBar.ForceValue();
            return bHasMovedValue;
        }

        public void ContinueButtonClick()
        {
            if (!ForceEXP())
            {
                BeatDropPopups(beats);
                victoryContinue.interactable = false;
            }

        }

        private void BeatDropPopups(List<Item> beats)
        {
            // Runs on CombatMain because the coroutine deactivates this window, and a coroutine on
            // an inactive object would stop.
            main.StartCoroutine(BeatDropPopupsAsync(beats));
        }

		private List<Item> beats;

		private IEnumerator BeatDropPopupsAsync(List<Item> beats)
        {
            TreasureUI uiTrea = CommonObjects.GetTreasureUI();
            foreach (Item b in beats)
            {
                gameObject.SetActive(false);
                uiTrea.ShowItem(b);
                yield return new WaitUntil(() => { return !uiTrea.window.activeInHierarchy; });
            }
            main.bridge.CurrentTroop.cutscenes.exitCutscene.SetActive(true);
        }
    }
}
