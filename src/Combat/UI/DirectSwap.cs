/*
 * Direct-swap overlay made of one DirectSwapCharacter slice per party slot, each tinted with that
 * character's class color. DirectSwapUI.Show reloads every slice and turns on the overlay
 * animator. It highlights only the slice at showIndex and flags members that are dead or
 * paralyzed. Update then closes the overlay after showTime seconds of unscaled time, unless
 * another Show call resets the timer first.
 */
using Core;
using Global.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Combat.UI
{
    public class DirectSwapCharacter : MonoBehaviour
    {
        /// <summary>
        /// Index into the party's allChars list, set in the inspector.
        /// </summary>
        [SerializeField]
        private int charIndex;
        [SerializeField]
        private UnityEngine.UI.Image backgroundColor;
        [SerializeField]
        private Animator sliceOfCherryPie;
        [SerializeField]
        private Animator iconBg;

        public void Load()
        {
            var @class = CommonObjects.GetParty().allChars[charIndex].GetClass();
            UIHelper.SetImageColor(backgroundColor, @class.LookupValue("ClassColor").ToColor());
        }

        public void Show(bool show, bool dead)
        {
            sliceOfCherryPie.SetBool("Active", show);
            iconBg.SetBool("Dead", dead);
        }
    }

    public class DirectSwapUI : MonoBehaviour
    {
        [SerializeField]
        private List<DirectSwapCharacter> slices;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private float showTime;

        /// <summary>
        /// Seconds the overlay has been open; the timer advances only while the Active bool is
        /// true.
        /// </summary>
        private float timer;
        private Party party;

        private void Awake()
        {
            timer = 0.0f;
            party = CommonObjects.GetParty();
        }

        private void Update()
        {
            if (anim.GetBool("Active"))
            {
                // Unscaled time keeps the countdown running even when the game's time scale is
                // slowed or zero.
                timer += Time.unscaledDeltaTime;
                if(timer > showTime)
                {
                    anim.SetBool("Active", false);
                }
            }
        }

        public void Show(int showIndex)
        {
            timer = 0.0f;
            foreach(var slice in slices)
            {
                slice.Load();
            }
            anim.SetBool("Active", true);
            // Slice i is paired with party.allChars[i], so there must not be more slices than
            // characters in allChars.
            for(int i = 0; i < slices.Count; ++i)
            {
                slices[i].Show(i == showIndex, party.allChars[i].IsDeadOrParalyzed());
            }
        }

        public void Hide()
        {
            anim.SetBool("Active", false);
        }
    }
}
