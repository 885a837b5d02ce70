/*
 * Shows or hides a cooldown slider under a parent object; the name animator and text are public
 * for other code to drive.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Field.UI
{
    public class FieldAbilitiesUI : MonoBehaviour
    {
        [SerializeField] private Slider cooldownTimer;
        [SerializeField] private GameObject parentObject;
        public Animator nameContainer;
        public TextMeshProUGUI nameText;

        public void ShowCooldown(float timerPercent)
        {
            parentObject.SetActive(true);
            // The Slider clamps the value to its own min and max.
            cooldownTimer.value = timerPercent;
        }

        public void HideCooldown()
        {
            parentObject.SetActive(false);
        }
    }
}
