/*
 * Holds combat tuning values and turns stats into numbers: it clamps formula damage, applies life
 * and hype changes, rebuilds Current stats from Base plus layers, advances action time and scales
 * glam. RecomputeCurrent is the last step of PartyCharacter.RecomputeStats. It rebuilds each stat
 * through RecomputeStat, then rescales current life and hype so they keep their ratio when the
 * maxima change. FormulaArgs bundles the inputs that the damage formula delegates receive.
 */
#region

using ArticyEnums;
using PixelCrushers.DialogueSystem;
using UnityEngine;

#endregion

namespace Core
{
    public class FormulaArgs
    {
        public Combatant performer;
        public Combatant target;
        public Item action;
        public ItemType typeName;
        public bool applyDamageCap;
        public bool showDamageNumbers;
    }

    public class StatDamageCalculator : MonoBehaviour
    {
        public float speedActionBarScale;

        public float speedConstantMultiplierX;
        public float speedConstantMultiplierY;
        public float speedConstantOffsetX;
        public float speedConstantOffsetY;

        public float actionTimeMaximum;

        public Vector2 initialCharTimeOffsetRange;

        public float criticalHealthPercent;
        public float lowHealthPercent;
        public float moreGlamPercent;

        public int damageModifierMin;
        public int damageModifierCap;

        public int damageMin;
        public int damageCap;

        public int statMin;
        /// <summary>
        /// Passed as the stat cap when PartyCharacter.Init creates its Combatant.
        /// </summary>
        public int playerStatCap;
        public int enemyStatCap;
        /// <summary>
        /// Replaces the Speed cap when a measure or haste patch breaks the cap in
        /// PartyCharacter.RecomputeStats.
        /// </summary>
        public int playerSpeedBreakCap;
        public int maxLifeCap;
        public int maxHypeCap;

        public int glamMin;
        public int glamMax;

        /// <summary>
        /// The action's Formula field picks the delegate; without applyDamageCap, only damageMin
        /// applies, so the result has no upper bound.
        /// </summary>
        public float ComputeDamage(FormulaArgs args)
        {
            var formulaTxt = args.action.LookupValue("Formula");
            var formula = DamageFormulas.RetrieveFormula(formulaTxt);
            var result = formula(args);

            if (args.applyDamageCap)
            {
                result = Mathf.Clamp(result, damageMin, damageCap);
            }
            else
            {
                result = Mathf.Max(result, damageMin);
            }

            return result;
        }

        /// <summary>
        /// The value is added, so a negative value deals damage: life 30 with value -50 becomes
        /// min, which is 0 by default, or 1 if the caller passes 1; other FormulaApplication values
        /// change nothing.
        /// </summary>
        public void ApplyDamage(int value, Combatant comb, FormulaApplication app, float min = 0)
        {
            switch (app)
            {
                case FormulaApplication.Life:
                    comb.CurrentLife =
                        Mathf.Clamp(comb.CurrentLife + value, min, comb.Current.MaxLife);
                    break;
                case FormulaApplication.Hype:
                    comb.CurrentHype =
                        Mathf.Clamp(comb.CurrentHype + value, min, comb.Current.MaxHype);
                    break;
            }
        }

        public void RecomputeCurrent(Combatant comb)
        {
            RecomputeCurrent(comb, comb.StatCap);
        }

        public void RecomputeCurrent(Combatant comb, int speedCap)
        {
            // The old maxima are captured before recomputing so current values can keep their
            // ratio afterwards.
            var oldLife = comb.Current.MaxLife;
            var oldHype = comb.Current.MaxHype;

            RecomputeStat(comb, "MaxLife", statMin, maxLifeCap);
            RecomputeStat(comb, "MaxHype", statMin, maxHypeCap);
            RecomputeStat(comb, "Strength", statMin, comb.StatCap);
            RecomputeStat(comb, "Toughness", statMin, comb.StatCap);
            RecomputeStat(comb, "Spirit", statMin, comb.StatCap);
            RecomputeStat(comb, "Resistance", statMin, comb.StatCap);
            RecomputeStat(comb, "Speed", statMin, speedCap);
            RecomputeStat(comb, "Focus", statMin, comb.StatCap);

            // Damage and healing modifiers are forced to Additive whatever each layer declares,
            // and bounded by damageModifierMin and damageModifierCap.
            RecomputeStat(comb, "IncomingDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "IncomingNoiseDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "IncomingMelodyDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "IncomingHealing", damageModifierMin, damageModifierCap, StatUsageList.Additive);

            RecomputeStat(comb, "OutgoingDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingNoiseDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingMelodyDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingBeatDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingModDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingMerchDamage", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingHealing", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingBeatHealing", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingModHealing", damageModifierMin, damageModifierCap, StatUsageList.Additive);
            RecomputeStat(comb, "OutgoingMerchHealing", damageModifierMin, damageModifierCap, StatUsageList.Additive);

            RecomputeStat(comb, "LifeRegen", statMin, comb.StatCap, StatUsageList.Additive);
            RecomputeStat(comb, "SpecialHypeRegen", statMin, comb.StatCap, StatUsageList.Additive);

            // For example, life 40 of an old max of 80 becomes 50 when the new max is 100; this is
            // skipped when the max is approximately unchanged.
            if (MathHelper.ApproximatelyZero(oldLife - comb.Current.MaxLife) == false)
            {
                var lifeRatio = comb.CurrentLife / oldLife;
                comb.CurrentLife = lifeRatio * comb.Current.MaxLife;
            }

            if (MathHelper.ApproximatelyZero(oldHype - comb.Current.MaxHype) == false)
            {
                var hypeRatio = comb.CurrentHype / oldHype;
                comb.CurrentHype = hypeRatio * comb.Current.MaxHype;
            }

            comb.CurrentLife = Mathf.Clamp(comb.CurrentLife, 0, comb.Current.MaxLife);
            comb.CurrentHype = Mathf.Clamp(comb.CurrentHype, 0, comb.Current.MaxHype);
        }

        /// <summary>
        /// Computes base times (1 + percent sum / 100) plus the additive sum, then clamps and
        /// floors: base 50 with layers of 10% and 20% and +5 additive gives 50 × 1.3 + 5 = 70.
        /// Layer usages other than Additive and Percent add nothing.
        /// </summary>
        private void RecomputeStat(Combatant comb, string statName, int min, int max,
            StatUsageList statUsageOverride = StatUsageList.Definition)
        {
            var finalStatValue = comb.Base.GetStatByName(statName);
            float percent = 0;
            float additive = 0;

            foreach (var layer in comb.GetStatsLayers())
            {
                var baseValue = layer.GetStatByName(statName);
                // With an override, every layer's value is counted the same way, whatever usage
                // the layer declares.
                var usage = statUsageOverride == StatUsageList.Definition ? layer.StatUsage : statUsageOverride;

                switch (usage)
                {
                    case StatUsageList.Additive:
                        additive += baseValue;
                        break;
                    case StatUsageList.Percent:
                        percent += baseValue;
                        break;
                }
            }

            finalStatValue = finalStatValue * (percent / 100f + 1) + additive;

            // clamp to stat range
            finalStatValue = Mathf.Clamp(finalStatValue, min, max);

            // round down
            finalStatValue = Mathf.Floor(finalStatValue);

            comb.Current.SetStat(statName, finalStatValue);
        }

        /// <summary>
        /// Advances by step × speedActionBarScale × speed, clamped between 0 and actionTimeMaximum;
        /// with a scale of 0.01, speed 50 and step 2, time grows by 1.
        /// </summary>
        public float AddTime(float originalTime, float step, float speed)
        {
            var scale = speedActionBarScale * speed;
            return Mathf.Clamp(originalTime + step * scale, 0, actionTimeMaximum);
        }

        /// <summary>
        /// moreGlamPercent acts as a multiplier, so 10 glam with 1.5 becomes 15; a null character
        /// or one without a MoreGlam patch gets the amount unchanged, rounded to the nearest int.
        /// </summary>
        public int ApplyMoreGlam(int glamAmount, PartyCharacter ch)
        {
            var percentedGlam = (float)glamAmount;

            if (ch != null && ch.FindPatchByProperty("MoreGlam") != null)
            {
                percentedGlam *= moreGlamPercent;
            }

            return Mathf.RoundToInt(percentedGlam);
        }
    }
}
