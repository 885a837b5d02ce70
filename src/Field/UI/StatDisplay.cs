/*
 * Shows one named stat as text and, if assigned, on a slider. It also compares a stat before and
 * after an equipment change with up or down arrows and a second slider. StatsWindow drives every
 * StatDisplay on its GameObject with the same Stats objects.
 */
using Core;
using Global.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Field.UI
{
    public class StatDisplay : MonoBehaviour
    {
        [SerializeField] string statName;
        [SerializeField] TextMeshProUGUI valueText;
        
        // optional slider to visually show value
        [SerializeField] Slider valueSlider;
        [SerializeField] Slider comparisonSlider;
        
        // optional arrows for comparison between main stat and comparison stat
        [SerializeField] GameObject arrowUp;
        [SerializeField] GameObject arrowDown;

        public void LoadStat(Stats stats)
        {
            // statName picks the stat, and the value is cast to int for both the text and the
            // slider.
            var value = (int) stats.GetStatByName(statName);
            
            UIHelper.SetText(valueText, value.ToString());

            // valueSlider is optional; when it is null, only the text is updated.
            if (valueSlider != null)
            {
                valueSlider.value = value;
            }
        }

        public void LoadComparison(Stats preEquip, Stats postEquip)
        {
            var preValue = (int) preEquip.GetStatByName(statName);
            var postValue = (int) postEquip.GetStatByName(statName);
            
            UIHelper.SetText(valueText, postValue.ToString());
            // The text and comparison slider take the post-equip value, while the main slider
            // keeps the value from the last LoadStat.
            comparisonSlider.value = postValue;
            
            // For example, pre 10 and post 12 show the up arrow and the comparison slider; equal
            // values hide both arrows and the slider.
            arrowDown.SetActive(postValue < preValue);
            arrowUp.SetActive(postValue > preValue);
            comparisonSlider.gameObject.SetActive(postValue != preValue);
        }

        /// <summary>
        /// Hides only the arrows and comparison slider; the text and main slider keep whatever was
        /// last loaded.
        /// </summary>
        public void ClearComparison()
        {
            arrowDown.SetActive(false);
            arrowUp.SetActive(false);
            comparisonSlider.gameObject.SetActive(false);
        }
    }
}
