using System.Collections.Generic;
using Combat.UI;
using Core;
using UnityEngine;
using ArticyEnums;

using PixelCrushers.DialogueSystem;
using static Combat.DeathState;
using DamageNumberBuffer = Global.CircularBuffer<Combat.UI.DamageNumber>;
using static ArticyEnums.DamageHealing;

namespace Combat
{
    /// <summary>
    /// Overworld character or enemy, with 'combat-related' nature, such as measures, turning off when stepped on, etc.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class WorldCombatant : MonoBehaviour
    {
        public Combatant CombatantRef { get; set; }
        public Animator AnimatorRef { get; set; }
        public List<Animator> ChildAnimators { get; private set; }
        public TeamLuke team;
        public Vector3 cursorOffset;
        public Vector3 damageNumbersOffset;
        public Vector3 effectAnimationOffset;
        [Tooltip("Used both for running in on enter and for escape, use POSITIVE x value either way, code will correct sign as needed")]
        public Vector3 runDestinationOffset;
        public Stave selfStave;
        public ActionBar actionBar;

        // For use in enemy turning frames
        [System.NonSerialized]
        public bool luminousKidCooldown;

        [System.NonSerialized]
        public DeathState deathState;

        // Reference
        private CombatMain main;

        // Reusable buffer to store and update damage numbers as needed
        private Global.CircularBuffer<DamageNumber> damageNumbers;

        private void Awake()
        {
            AnimatorRef = GetComponent<Animator>();
            ChildAnimators = new List<Animator>();

            deathState = DeathState.Alive;
        }

        private void Start()
        {
            // Holds up to 50 damage numbers. Older entries are overwritten as new ones are added.
            damageNumbers = new DamageNumberBuffer(50);
            main = CommonObjects.GetCombatMain();
        }

        /// <summary>
        /// Toggle to edit damage number position offsets to be readable
        /// </summary>
        public void SyncAllDamageNumbers()
        {
            foreach (var num in damageNumbers.GetAll())
            {
                if (num != null)
                    num.SyncPos(transform.position + damageNumbersOffset);
            }
        }

        /// <summary>
        /// Visualizes offsets for damage numbers, cursors, etc.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawIcon(transform.position + cursorOffset, "CombatCursor");
            Gizmos.DrawIcon(transform.position + damageNumbersOffset, "CombatDamageNumbers");
            Gizmos.DrawIcon(transform.position + effectAnimationOffset, "CombatEffectAnimation");
        }

        /// <summary>
        /// Bulk applies damage or healing, to this combatant
        /// </summary>
        /// <param name="damage">Damage amount (usually positive)</param>
        /// <param name="action">Action this damage emerged from</param>
        public void Damage(int damage, Item action, GameObject dmgTemplate, float min = 0f, bool showDamageNumbers = true, bool damNumOffset = true)
        {
            // Revival applies only to dead combatants. It puts them back to Alive before the
            // healing below.
            var revival = action.LookupBool("Revival");
            if (revival)
            {
                if (!CombatantRef.IsDead()) { return; }
                AnimatorRef.Play("BattleIdle");
                deathState = Alive;
            }

            var healStatus = action.GetDamageHealing();
            // Healing is ignored on the dead unless it is a revival.
            if (healStatus == None || (!revival && healStatus == Healing && CombatantRef.IsDead()))
            {
                return;
            }

            if(healStatus == DamageHealing.Damage)
            {
                // The amount is passed in positive and negated for damage, so ApplyDamage receives
                // a signed value where negative means damage.
                damage = -damage;
            }

            WeakGuard weakGuard = WeakGuard.Neutral;

            var damType = DialogueManager.MasterDatabase.GetSlot(action, "DamageTypeSlot");
            var enemy = GetComponent<Enemy>();
            if (damType != null)
            {
                // Enemies flagged WeakGuardOverride always show Neutral weak/guard.
                if (!(enemy != null && enemy.enemyItem.LookupBool("WeakGuardOverride")))
                {
                    var damTypeEnum = damType.GetDamageType();
                    weakGuard = CommonObjects.GetParty().ComputeWeakGuard(CombatantRef, damTypeEnum);
                }
            }

            var formAppl = action.GetFormulaApplication();
            CommonObjects.GetDamageCalc().ApplyDamage(damage, CombatantRef, formAppl, min);

            if (healStatus != None && showDamageNumbers)
            {
                // The number is shown unsigned. healStatus tells damage and healing apart for
                // display.
                var dmgNum = Mathf.Abs(damage);
                var spawnPos = damNumOffset ? (transform.position + damageNumbersOffset) : transform.position;
                var dmgInstance = main.ui.SpawnAndShowDamageNumber(spawnPos, dmgNum.ToString(), dmgTemplate, weakGuard, healStatus, formAppl);
                damageNumbers.Add(dmgInstance);
            }

            if (healStatus == DamageHealing.Damage)
            {
                AnimatorRef.SetTrigger("Damaged");
            }
        }

        /// <summary>
        /// Set flag to "triggers" that have been added to an animator but should play at the same time, and within combatant update functions (just to keep timing/code cleaner)
        /// </summary>
        public void PreDeath()
        {
            // Once dying or dead, the death event is never raised again.
            if (deathState == Dying || deathState == Dead) { return; }
            deathState = DeathState.PreDeath;
            // happens frame BEFORE OnDeath (and an animation OnDeath)
            CombatantRef.OnDeathEvent?.Invoke();
        }

        /// <summary>
        /// Are we visible to the player?
        /// </summary>
        /// <returns>If deathstate is Alive or PreDeath</returns>
        public bool IsVisiblyAlive()
        {
            // if Alive or PreDeath, returns true
            return deathState == Alive || deathState == DeathState.PreDeath;
        }
    }
}
