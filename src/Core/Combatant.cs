/*
 * Holds one fighter's combat state: base and current stats, current life and hype, level, a stat
 * cap, and event hooks for hits, death and player turns. Health checks compare CurrentLife against
 * Current.MaxLife. The low and critical thresholds come from the shared damage calculator, which
 * the constructor fetches once. Stat layers are collected in a list that is handed out by
 * reference for other code to combine.
 */
using Combat;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class Combatant
    {
        public Action<ActionInterruption> OnHitEvent { get; set; }
        public Action OnDeathEvent { get; set; }
        public Action<ActionInterruption> OnPlayerTurnEvent { get; set; }

        public Stats Base;
        public Stats Current;
        public float CurrentLife;
        public float CurrentHype;
        public int Level;
        public int StatCap;

        /// <summary>
        /// Extra stat sets, kept in the order they were added. GetStatsLayers returns this same
        /// list, so callers see it and can change it directly.
        /// </summary>
        private List<Stats> statLayers;
        private StatDamageCalculator damCalc; 

        public Combatant(int statCap)
        {
            this.statLayers = new List<Stats>();
            this.Base = new Stats();
            this.Current = new Stats();
            this.Level = 1;
            this.damCalc = CommonObjects.GetDamageCalc();
            this.StatCap = statCap;
        }

        public bool IsDead()
        {
            return this.CurrentLife <= 0;
        }

        public bool IsCriticalHealth()
        {
            // True when the life fraction is strictly below the critical threshold. For example,
            // with a threshold of 0.2 and 100 max life, 20 life is not critical but 19 is.
            return !AbovePercentHealth(damCalc.criticalHealthPercent);
        }

        public bool IsLowHealth()
        {
            return !AbovePercentHealth(damCalc.lowHealthPercent);
        }

        public bool AbovePercentHealth(float percent)
        {
            return PercentHealth() >= percent;
        }

        public float PercentHealth()
        {
            // Returns a fraction, not a percentage: 30 of 120 life gives 0.25.
            return this.CurrentLife / this.Current.MaxLife;
        }

        public void Revive()
        {
            if (!IsDead()) // Can't revive a living person
                return;
            this.CurrentLife = 1;
        }
        
        public void Restore()
        {
            this.CurrentLife = this.Current.MaxLife;
            this.CurrentHype = this.Current.MaxHype;
        }

        public void RestoreLife()
        {
            this.CurrentLife = this.Current.MaxLife;
        }
        
        // if by chance things get floating out (I dunno how but might as well be safe)
        public bool IsFullLife()
        {
            // Compares truncated values, so 99.6 of 100 counts as not full, while 100.4 of 100
            // counts as full.
            return (int) this.CurrentLife == (int)this.Current.MaxLife;
        }
        
        public bool IsFullHype()
        {
            return (int) this.CurrentHype == (int)this.Current.MaxHype;
        }

        public bool IsPercentHype(float percent)
        {
            var cost = this.Current.MaxHype * percent;
            // The cost is MaxHype times the fraction. For example, 50 max hype and 0.3 give a cost
            // of 15, so 15.9 current hype (truncated to 15) passes.
            return (int) this.CurrentHype >= cost;
        }

        public void AddStatsLayer(Stats layer)
        {
            this.statLayers.Add(layer);
        }

        public void ResetStatsLayers()
        {
            this.statLayers.Clear();
        }

        public List<Stats> GetStatsLayers()
        {
            return this.statLayers;
        }
    }
}
