/*
 * Animated experience bar that counts up from the party's experience toward a value set by
 * SetDestination. OnEnable snaps both ends to the party's current experience and records its
 * level. Each Update advances current by sliderAnimatingSpeed per unscaled second without
 * overshooting. Sync then redraws the level, the remaining EXP and the fill. When the animated
 * value crosses into a higher level, the level-up message is shown and the sound plays for that
 * frame.
 */
using Core;
using Global.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.UI
{
    public class ExperienceBar : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private TextMeshProUGUI nextEXPText;
        [SerializeField]
        private Slider EXPBar;
        [SerializeField]
        private GameObject levelUpMessage;

        [SerializeField]
        private float sliderAnimatingSpeed;

        [SerializeField]
        private string levelUpSound;

        private Party party;
        /// <summary>
        /// Kept as a float so fractional per-frame progress accumulates; it is truncated to int for
        /// every party lookup.
        /// </summary>
        private float current;
        private float destination;
        private int currentLevel;

        private void Awake()
        {
            party = CommonObjects.GetParty();
        }

        private void OnEnable()
        {
            current = party.experience;
            destination = current;
            currentLevel = party.GetLevel(party.experience);
            Sync();
        }

        private void Update()
        {
            // Only counts upward: a destination below current is never reached here, only through
            // ForceValue.
            if (current < destination)
            {
                current += sliderAnimatingSpeed * Time.unscaledDeltaTime;
                if(current >= destination)
                {
                    // Clamps on arrival; for example, with current 95, a speed of 50 and a 0.2 s
                    // frame, the value would be 105 and is cut to a destination of 100.
                    current = destination;
                }
            }
            Sync();
        }

        private void Sync()
        {
            var level = party.GetLevel((int)current);
            UIHelper.SetText(levelText, level.ToString());
            // currentLevel only rises, so each level crossed triggers the message and sound once.
            if(level > currentLevel)
            {
                currentLevel = level;
                levelUpMessage.SetActive(true);
                CommonObjects.GetFMODSoundEvents().PlayEvent(levelUpSound);
            }

            var strings = CommonObjects.GetGlobal().gameStrings;
            var nextEXP = party.GetNextEXP((int)current);
            // A next-EXP value of zero or less is treated as max level and shows the MaxLevel
            // string instead of a number.
            UIHelper.SetText(nextEXPText, nextEXP > 0 ? nextEXP.ToString() : strings.LookupString("CoreStrings", "MaxLevel"));

            // The fill is the bar's maxValue scaled by the progress fraction within the current
            // level.
            EXPBar.value = EXPBar.maxValue * party.GetEXPPercentProgress((int)current);
        }

        public bool IsMoving()
        {
            return current != destination;
        }

        public void ForceValue()
        {
            current = destination;
        }

        public void SetDestination(float newDest)
        {
            destination = newDest;
        }
    }
}
