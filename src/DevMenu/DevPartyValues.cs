/*
 * Slider and button handlers that edit party money, level and stock, restore the party, and adjust
 * combat state for testing. Slider values are truncated to int and written through a setter
 * delegate. The label is updated only if the setter returns without error.
 */
using TMPro;
using UnityEngine;
using Combat;
using PixelCrushers.DialogueSystem;
using System.Linq;
using Global;
using System;
using static Combat.CombatCharacter;
using static UnityEngine.Camera;

namespace DevMenu

{
    public class DevPartyValues : MonoBehaviour
    {
        public TextMeshProUGUI numericText;

        /// <summary>
        /// Any exception from the cast, party lookup, setter or label is swallowed, leaving the
        /// label unchanged. Because of the truncation, 3.9 from a slider is stored as 3.
        /// </summary>
        public void SetPartyInt(float sliderValue, Action<Core.Party, int> partySetter)
        {
            try
            {
                var value = (int)sliderValue;
                var party = CommonObjects.GetParty();            
                partySetter(party, value);
                numericText.text = value.ToString();
            }
            catch { }
        }

        public void SetBops(float bops)
        {
            SetPartyInt(bops, (party, value) => party.money = value);
        }

        public void SetLevel(float level) 
        {
            SetPartyInt(level, (party, value) => party.SetLevel(value));
            // Runs even when setting the level fails, since SetPartyInt swallows errors.
            Recovery(); // full recovery
        }

        public void SetCurrentStock(float stock)
        {
            SetPartyInt(stock, (party, value) => party.stock = value);
        }

        public void SetMaxStock(float stock)
        {
            SetPartyInt(stock, (party, value) => party.stockMaximum = value);
        }

        public void Recovery()
        {
            CommonObjects.GetParty().FullRestore();

            // During a battle, each character with a world combatant is also marked alive and put
            // back into the BattleIdle animation.
            if (CommonObjects.CombatMainExists())
            {
                CommonObjects.GetCombatMain().chars.Where(ch => ch.WorldComb != null)
                    .ToList().ForEach(ch =>
                        {
                            ch.WorldComb.deathState = DeathState.Alive;
                            ch.CombatAnimator.Play("BattleIdle");
                        }
                    );
            }
        }
        
        public void FallenOne()
        {
            foreach (Core.PartyCharacter ch in CommonObjects.GetParty().Chars)
            {
                // Only living characters drop to 1 life; dead ones keep their current value.
                if (!ch.CombatantRef.IsDead())
                {
                    ch.CombatantRef.CurrentLife = 1;
                }
            }
        }

        public void FallenOneEnemy()
        {
            CommonObjects.GetCombatMain().targeting.GetEnemies().ForEach(e => e.CombatantRef.CurrentLife = 1);
        }

        public void FullGlam()
        {
            CombatMain combat = CommonObjects.GetCombatMain();
            // Does nothing when no combat main is returned.
            if (combat != null)
            {
                combat.ChangeGlam(CommonObjects.GetDamageCalc().glamMax);
            }
        }

        public void HundredPercentBeatDrop()
        {
            // Writes "100" into the BeatDropChance field of each current enemy's item data.
            CommonObjects.GetCombatMain().targeting.GetEnemies().ForEach(enemy => enemy.GetComponent<Enemy>().enemyItem.fields.Find(field => field.title == "BeatDropChance").value = "100");
        }
    }
}
