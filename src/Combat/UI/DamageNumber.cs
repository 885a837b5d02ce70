/*
 * Shows a floating damage or healing number on the combat canvas. Show places it at a world
 * position and runs the ExtraSetup hook. It then writes the text in a color chosen by
 * damage/healing kind and formula application, and reveals a weak or guard marker. Finally it
 * starts a coroutine that destroys the object after duration seconds. main is fetched in Awake and
 * supplies the camera and canvas used for positioning.
 */
using Core;
using Global.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.UI
{
    public class DamageNumber : MonoBehaviour
    {
        protected CombatMain main;
        [SerializeField]
        protected DamageHealing2DDictionary colors;
        [SerializeField]
        protected float duration;

        [SerializeField]
        private GameObject weakObject;
        [SerializeField]
        private GameObject guardObject;

        private void Awake()
        {
            main = CommonObjects.GetCombatMain();
        }

        public void SyncPos(Vector3 position)
        {
            // Public so a caller holding the returned script can keep re-placing the number as its
            // world position moves.
            GetComponent<RectTransform>().anchoredPosition = MathHelper.WorldToCanvas(main.ui.cam, main.ui.canvas, position);
        }

        public void Show(Vector3 position, string numbers, WeakGuard weakGuard, ArticyEnums.DamageHealing damHealing, ArticyEnums.FormulaApplication app)
        {
            SyncPos(position);

            ExtraSetup();

            var texter = GetComponentInChildren<TextMeshProUGUI>();
            texter.gameObject.SetActive(true);
            UIHelper.SetText(texter, numbers);
            texter.color = colors[damHealing][app];

            // Weak shows weakObject, Guard shows guardObject, and any other value shows neither
            // marker.
            if(weakGuard != WeakGuard.Weak)
            {
                if(weakGuard == WeakGuard.Guard)
                {
                    guardObject.SetActive(true);
                }
            }
            else
            {
                weakObject.SetActive(true);
            }

            StartCoroutine(WaitThenDestroy());
        }

        private IEnumerator WaitThenDestroy()
        {
            yield return new WaitForSeconds(duration);
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs after positioning and before the text is set; it is empty here and overridden by
        /// StaveDamageNumber.
        /// </summary>
        protected virtual void ExtraSetup() { }
    }
}
