/*
 * Component references for a combatant's action-bar slider, plus the HP status sent to its
 * animator.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.UI
{
    public class StaveSlider : MonoBehaviour
    {
        public enum HPStatuses
        {
            Normal,
            Low,
            Critical,
        }

        public Image handleIcon;
        public Image backgroundColor;
        public GameObject nameContainer;
        public Animator HPStatus;

        public void SetHPStatus(HPStatuses status)
        {
            // The value is sent as an integer: Normal is 0, Low is 1 and Critical is 2.
            HPStatus.SetInteger("HPStatus", (int)status);
        }
    }
}
