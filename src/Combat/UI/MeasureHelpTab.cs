/*
 * Help tab describing one part of a stave: a single measure when measureIndex is zero or more,
 * otherwise the whole bar. Load shows the arrows and fills the effect window from the stave. For
 * measures it also fills the modifier window. The tab is then shown only when an effect exists,
 * and the bottom container only when a modifier exists. Hide turns all of these off again.
 */
using Core;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

namespace Combat.UI
{
    public class MeasureHelpTab : MonoBehaviour
    {
        [Tooltip("0-based for measures, -1 = bar")]
        [SerializeField]
        private int measureIndex;
        [SerializeField]
        private Stave stave;
        [SerializeField]
        private BarEffectWindow effectWindow;
        [SerializeField]
        private BarEffectWindow modifierWindow;
        [SerializeField]
        private GameObject bottomContainer;

        [SerializeField]
        private GameObject leftArrow;
        [SerializeField]
        private GameObject rightArrow;

        public void Load()
        {
            ShowArrows(true);

            // Any negative index is treated as the bar, not only -1.
            if(measureIndex >= 0)
            {
                bool clear = stave.IsMeasureClear(measureIndex);
                if (!clear)
                {
                    effectWindow.LoadCommon(stave.GetMeasure(measureIndex));
                }

                bool clear2 = stave.IsModifierClear(measureIndex);
                if (!clear2)
                {
                    modifierWindow.LoadCommon(stave.GetModifier(measureIndex));
                }

                // Windows are loaded only for entries that are not clear, and visibility follows
                // the same two flags.
                gameObject.SetActive(!clear);
                bottomContainer.SetActive(!clear2);
            }
            else
            {
                bool clear = stave.IsBarEffectClear();
                if (!clear)
                {
                    effectWindow.LoadCommon(stave.GetBarEffect());
                }
                gameObject.SetActive(!clear);
                // The bar has no modifier, so the bottom container is always hidden in this
                // branch.
                bottomContainer.SetActive(false);
            }
        }

        public void ShowArrows(bool show)
        {
            leftArrow.SetActive(show);
            rightArrow.SetActive(show);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            ShowArrows(false);
            bottomContainer?.SetActive(false);
        }
    }
}
