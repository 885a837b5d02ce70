/*
 * Computes the amount of damage or healing for each named combat action. RetrieveFormula looks a
 * name up in formulaMapping and returns a delegate that takes Core.FormulaArgs and returns a
 * float. Beat formulas roll a fixed range. Stat formulas scale the performer's attack stat against
 * the target's defending stat by a severity multiplier. Healing formulas scale the performer's
 * Focus or the target's own maximum stats. Most results then pass through ApplyDamageModifiers or
 * ApplyHealingModifiers, which add the performer's outgoing and the target's incoming percentage
 * stats; some formulas also write to args, the performer's Focus or the shared basketball score,
 * so calling one can change later results.
 */
using System;
using System.Collections.Generic;

using PixelCrushers.DialogueSystem;
using UnityEngine;

// Damage and healing formulas, looked up by name.
//
// Each attack has a 'severity' value, starting at Minuscule and going to Omega.  The higher the tier,
// the stronger the attack.
//
// The severities are: Minuscule, Light, Medium, Heavy, Massive, Obscene, Omega.

public class DamageFormulas {

    /// <summary>
    /// Maps each formula name to its static method. Callers reach these methods only through
    /// RetrieveFormula, so a new formula needs both a method and an entry here. The collection
    /// initializer calls Add, so a repeated key throws ArgumentException while the static fields
    /// initialize, which surfaces as a TypeInitializationException on first use of the class.
    /// Suffix styles differ between families (BeatToxicHeckleI beside BeatSlickLick), so callers
    /// must use the exact strings listed.
    /// </summary>
    private static readonly Dictionary<string, Func<Core.FormulaArgs, float>> formulaMapping
               = new Dictionary<string, Func<Core.FormulaArgs, float>>() {
        { "None", None },
        { "BeatSlickLick", BeatSlickLick },
        { "BeatSlickLickII", BeatSlickLickII },
        { "BeatSlickLickIII", BeatSlickLickIII },
        { "BeatStrongTone", BeatStrongTone },
        { "BeatStrongToneII", BeatStrongToneII },
        { "BeatStrongToneIII", BeatStrongToneIII },
        { "BeatSimpleSnare", BeatSimpleSnare },
        { "BeatSimpleSnareII", BeatSimpleSnareII },
        { "BeatSimpleSnareIII", BeatSimpleSnareIII },
        { "BeatShrubbeat", BeatShrubbeat },
        { "BeatShrubbeatII", BeatShrubbeatII },
        { "BeatShrubbeatIII", BeatShrubbeatIII },
        { "BeatVenomousTune", BeatVenomousTune },
        { "BeatVenomousTuneII", BeatVenomousTuneII },
        { "BeatVenomousTuneIII", BeatVenomousTuneIII },
        { "BeatTootyGust", BeatTootyGust },
        { "BeatTootyGustII", BeatTootyGustII },
        { "BeatTootyGustIII", BeatTootyGustIII },
        { "BeatBoomin", BeatBoomin },
        { "BeatBoominII", BeatBoominII },
        { "BeatBoominIII", BeatBoominIII },
        { "BeatBelter", BeatBelter },
        { "BeatBellow", BeatBellow },
        { "BeatBellowII", BeatBellowII },
        { "BeatBellowIII", BeatBellowIII },
        { "BeatSickTrick", BeatSickTrick },
        { "BeatSickTrickII", BeatSickTrickII },
        { "BeatSickTrickIII", BeatSickTrickIII },
        { "BeatHorndaddy", BeatHorndaddy },
        { "BeatHorndaddyII", BeatHorndaddyII },
        { "BeatHorndaddyIII", BeatHorndaddyIII },
        { "BeatConchonko", BeatConchonko },
        { "BeatConchonkoII", BeatConchonkoII },
        { "BeatConchonkoIII", BeatConchonkoIII },
        { "BeatSplutterspit", BeatSplutterspit },
        { "BeatSplutterspitII", BeatSplutterspitII },
        { "BeatSplutterspitIII", BeatSplutterspitIII },
        { "BeatBagpuff", BeatBagpuff },
        { "BeatBagpuffII", BeatBagpuffII },
        { "BeatBagpuffIII", BeatBagpuffIII },
        { "BeatHarpleech", BeatHarpleech },
        { "BeatHarpleechII", BeatHarpleechII },
        { "BeatHarpleechIII", BeatHarpleechIII },
        { "BeatPartyhearty", BeatPartyhearty },
        { "BeatPartyheartyII", BeatPartyheartyII },
        { "BeatPartyheartyIII", BeatPartyheartyIII },
        { "BeatShadowscream", BeatShadowscream },
        { "BeatShadowscreamII", BeatShadowscreamII },
        { "BeatShadowscreamIII", BeatShadowscreamIII },
        { "BeatTwinklethump", BeatTwinklethump },
        { "BeatTwinklethumpII", BeatTwinklethumpII },
        { "BeatTwinklethumpIII", BeatTwinklethumpIII },
        { "BeatStarstrike", BeatStarstrike },
        { "BeatShrubborger", BeatShrubborger },
        { "BeatShrubborgerII", BeatShrubborgerII },
        { "BeatShrubborgerIII", BeatShrubborgerIII },
        { "BeatPedalhead", BeatPedalhead },
        { "BeatPedalheadII", BeatPedalheadII },
        { "BeatPedalheadIII", BeatPedalheadIII },
        { "BeatTingtung", BeatTingtung },
        { "BeatTingtungII", BeatTingtungII },
        { "BeatTingtungIII", BeatTingtungIII },
        { "BeatPuppettoot", BeatPuppettoot },
        { "BeatPuppettootII", BeatPuppettootII },
        { "BeatPuppettootIII", BeatPuppettootIII },
        { "BeatRats", BeatRats },
        { "BeatRatsII", BeatRatsII },
        { "BeatRatsIII", BeatRatsIII },
        { "BeatMakeshiftBeat", BeatMakeshiftBeat },
        { "BeatRinna", BeatRinna },
        { "BeatRinnaII", BeatRinnaII },
        { "BeatRinnaIII", BeatRinnaIII },
        { "BeatRH", BeatRH },
        { "BeatRHII", BeatRHII },
        { "BeatRHIII", BeatRHIII },
        { "BeatKkwak", BeatKkwak },
        { "BeatToxicHeckleI", BeatToxicHeckleI },
        { "BeatToxicHeckleII", BeatToxicHeckleII },
        { "BeatToxicHeckleIII", BeatToxicHeckleIII },
        { "BeatGhoulishWhineI", BeatGhoulishWhineI },
        { "BeatGhoulishWhineII", BeatGhoulishWhineII },
        { "BeatGhoulishWhineIII", BeatGhoulishWhineIII },
        { "BeatBelchI", BeatBelchI },
        { "BeatBelchII", BeatBelchII },
        { "BeatBelchIII", BeatBelchIII },
        { "BeatDemonSlamI", BeatDemonSlamI },
        { "BeatDemonSlamII", BeatDemonSlamII },
        { "BeatDemonSlamIII", BeatDemonSlamIII },
        { "BeatPowerOfFiendshipI", BeatPowerOfFiendshipI },
        { "BeatPowerOfFiendshipII", BeatPowerOfFiendshipII },
        { "BeatPowerOfFiendshipIII", BeatPowerOfFiendshipIII },
        { "BeatTheQuenchI", BeatTheQuenchI },
        { "BeatTheQuenchII", BeatTheQuenchII },
        { "BeatTheQuenchIII", BeatTheQuenchIII },
        { "SingleMinusculePhysical", SingleMinusculePhysical },
        { "SingleMinusculePhysicalIgnoreDef", SingleMinusculePhysicalIgnoreDef},
        { "AttackPhysical", AttackPhysical },
        { "SingleLightPhysical", SingleLightPhysical },
        { "SingleLightPhysicalIgnoreDef", SingleLightPhysicalIgnoreDef },
        { "SingleMediumPhysical", SingleMediumPhysical },
        { "SingleMediumPhysicalIgnoreDef", SingleMediumPhysicalIgnoreDef },
        { "SingleHeavyPhysical", SingleHeavyPhysical },
        { "SingleHeavyPhysicalIgnoreDef", SingleHeavyPhysicalIgnoreDef },
        { "SingleMassivePhysical", SingleMassivePhysical },
        { "SingleMassivePhysicalIgnoreDef", SingleMassivePhysicalIgnoreDef },
        { "SingleObscenePhysical", SingleObscenePhysical },
        { "SingleObscenePhysicalIgnoreDef", SingleObscenePhysicalIgnoreDef },
        { "SingleOmegaPhysical", SingleOmegaPhysical },
        { "SingleMinusculeMelodical", SingleMinusculeMelodical },
        { "AttackMelodical", AttackMelodical },
        { "SingleLightMelodical", SingleLightMelodical },
        { "SingleMediumMelodical", SingleMediumMelodical },
        { "SingleHeavyMelodical", SingleHeavyMelodical },
        { "SingleMassiveMelodical", SingleMassiveMelodical },
        { "SingleObsceneMelodical", SingleObsceneMelodical },
        { "SingleOmegaMelodical", SingleOmegaMelodical },
        { "AllMinusculePhysical", AllMinusculePhysical },
        { "AllMinusculePhysicalIgnoreDef", AllMinusculePhysicalIgnoreDef },
        { "AllLightPhysical", AllLightPhysical },
        { "AllLightPhysicalIgnoreDef", AllLightPhysicalIgnoreDef },
        { "AllMediumPhysical", AllMediumPhysical },
        { "AllMediumPhysicalIgnoreDef", AllMediumPhysicalIgnoreDef },
        { "AllHeavyPhysical", AllHeavyPhysical },
        { "AllHeavyPhysicalIgnoreDef", AllHeavyPhysicalIgnoreDef },
        { "AllMassivePhysical", AllMassivePhysical },
        { "AllMassivePhysicalIgnoreDef", AllMassivePhysicalIgnoreDef },
        { "AllObscenePhysical", AllObscenePhysical },
        { "AllObscenePhysicalIgnoreDef", AllObscenePhysicalIgnoreDef },
        { "AllOmegaPhysical", AllOmegaPhysical },
        { "PerformancePhysical", PerformancePhysical },
        { "AllMinusculeMelodical", AllMinusculeMelodical },
        { "AllLightMelodical", AllLightMelodical },
        { "AllMediumMelodical", AllMediumMelodical },
        { "AllHeavyMelodical", AllHeavyMelodical },
        { "AllMassiveMelodical", AllMassiveMelodical },
        { "AllObsceneMelodical", AllObsceneMelodical },
        { "AllOmegaMelodical", AllOmegaMelodical },
        { "PerformanceMelodical", PerformanceMelodical },
        { "SingleMinusculePhysicalMulti", SingleMinusculePhysicalMulti },
        { "SingleMinusculePhysicalIgnoreDefMulti", SingleMinusculePhysicalIgnoreDefMulti },
        { "SingleLightPhysicalMulti", SingleLightPhysicalMulti },
        { "SingleLightPhysicalIgnoreDefMulti", SingleLightPhysicalIgnoreDefMulti },
        { "SingleMediumPhysicalMulti", SingleMediumPhysicalMulti },
        { "SingleMediumPhysicalIgnoreDefMulti", SingleMediumPhysicalIgnoreDefMulti },
        { "SingleHeavyPhysicalMulti", SingleHeavyPhysicalMulti },
        { "SingleHeavyPhysicalIgnoreDefMulti", SingleHeavyPhysicalIgnoreDefMulti },
        { "SingleMassivePhysicalMulti", SingleMassivePhysicalMulti },
        { "SingleMassivePhysicalIgnoreDefMulti", SingleMassivePhysicalIgnoreDefMulti },
        { "SingleObscenePhysicalMulti", SingleObscenePhysicalMulti },
        { "SingleObscenePhysicalIgnoreDefMulti", SingleObscenePhysicalIgnoreDefMulti },
        { "SingleMinusculeMelodicalMulti", SingleMinusculeMelodicalMulti },
        { "SingleLightMelodicalMulti", SingleLightMelodicalMulti },
        { "SingleMediumMelodicalMulti", SingleMediumMelodicalMulti },
        { "SingleHeavyMelodicalMulti", SingleHeavyMelodicalMulti },
        { "SingleMassiveMelodicalMulti", SingleMassiveMelodicalMulti },
        { "SingleObsceneMelodicalMulti", SingleObsceneMelodicalMulti },
        { "AllMinusculePhysicalMulti", AllMinusculePhysicalMulti },
        { "AllMinusculePhysicalIgnoreDefMulti", AllMinusculePhysicalIgnoreDefMulti },
        { "AllLightPhysicalMulti", AllLightPhysicalMulti },
        { "AllLightPhysicalIgnoreDefMulti", AllLightPhysicalIgnoreDefMulti },
        { "AllMediumPhysicalMulti", AllMediumPhysicalMulti },
        { "AllMediumPhysicalIgnoreDefMulti", AllMediumPhysicalIgnoreDefMulti },
        { "AllHeavyPhysicalMulti", AllHeavyPhysicalMulti },
        { "AllHeavyPhysicalIgnoreDefMulti", AllHeavyPhysicalIgnoreDefMulti },
        { "AllMassivePhysicalMulti", AllMassivePhysicalMulti },
        { "AllMassivePhysicalIgnoreDefMulti", AllMassivePhysicalIgnoreDefMulti },
        { "AllObscenePhysicalMulti", AllObscenePhysicalMulti },
        { "AllObscenePhysicalIgnoreDefMulti", AllObscenePhysicalIgnoreDefMulti },
        { "AllMinusculeMelodicalMulti", AllMinusculeMelodicalMulti },
        { "AllLightMelodicalMulti", AllLightMelodicalMulti },
        { "AllMediumMelodicalMulti", AllMediumMelodicalMulti },
        { "AllHeavyMelodicalMulti", AllHeavyMelodicalMulti },
        { "AllMassiveMelodicalMulti", AllMassiveMelodicalMulti },
        { "AllObsceneMelodicalMulti", AllObsceneMelodicalMulti },
        { "PetBirdDamage", PetBirdDamage },
        { "PetBirdHeal", PetBirdHeal },
        { "PetCuttleDamageAll", PetCuttleDamageAll },
        { "PetCuttleDamageSingle", PetCuttleDamageSingle },
        { "PetFishHealSelf", PetFishHealSelf },
        { "PetFishHealBand", PetFishHealBand },
        { "PetFishRevive", PetFishRevive },
        { "PetBirdDamageBoosted", PetBirdDamageBoosted },
        { "PetBirdHealBoosted", PetBirdHealBoosted },
        { "PetCuttleDamageAllBoosted", PetCuttleDamageAllBoosted },
        { "PetCuttleDamageSingleBoosted", PetCuttleDamageSingleBoosted },
        { "PetFishHealSelfBoosted", PetFishHealSelfBoosted },
        { "PetFishHealBandBoosted", PetFishHealBandBoosted },
        { "PetFishReviveBoosted", PetFishReviveBoosted },
        { "PetSpiderDamageSingleLight", PetSpiderDamageSingleLight },
        { "PetSpiderDamageSingleMedium", PetSpiderDamageSingleMedium },
        { "PetSpiderDamageSingleHeavy", PetSpiderDamageSingleHeavy },
        { "PetSpiderDamageAllHeavy", PetSpiderDamageAllHeavy },
        { "PetSpiderDamageAllMassive", PetSpiderDamageAllMassive },
        { "Kill", Kill },
        { "Death", Death },
        { "XZone", XZone },
        { "Pct65CurrentHpDmg", Pct65CurrentHpDmg },
        { "Pct40CurrentHpDmg", Pct40CurrentHpDmg },
        { "Pct33CurrentHpDmg", Pct33CurrentHpDmg },
        { "Pct10CurrentHpDmg", Pct10CurrentHpDmg },
        { "Pct50MaximumHpDmg", Pct50MaximumHpDmg },
        { "Pct100MaximumHpDmg", Pct100MaximumHpDmg },
        { "MaelPartExplode", MaelPartExplode },
        { "MerchSingleMinusculeLifeHeal", MerchSingleMinusculeLifeHeal },
        { "MerchSingleLightLifeHeal", MerchSingleLightLifeHeal },
        { "MerchSingleFullLifeHeal", MerchSingleFullLifeHeal },
        { "MerchSingleMinusculeHypeHeal", MerchSingleMinusculeHypeHeal },
        { "MerchSingleLightHypeHeal", MerchSingleLightHypeHeal },
        { "MerchSingleFullHypeHeal", MerchSingleFullHypeHeal },
        { "MerchLightRevive", MerchLightRevive },
        { "MerchMediumRevive", MerchMediumRevive },
        { "MinusculeLifeHeal", MinusculeLifeHeal },
        { "LightLifeHeal", LightLifeHeal },
        { "MediumLifeHeal", MediumLifeHeal },
        { "HeavyLifeHeal", HeavyLifeHeal },
        { "MassiveLifeHeal", MassiveLifeHeal },
        { "ObsceneLifeHeal", ObsceneLifeHeal },
        { "OmegaLifeHeal", OmegaLifeHeal },
        { "AllMinusculeLifeHeal", AllMinusculeLifeHeal },
        { "AllLightLifeHeal", AllLightLifeHeal },
        { "AllMediumLifeHeal", AllMediumLifeHeal },
        { "AllHeavyLifeHeal", AllHeavyLifeHeal },
        { "AllMassiveLifeHeal", AllMassiveLifeHeal },
        { "AllObsceneLifeHeal", AllObsceneLifeHeal },
        { "AllOmegaLifeHeal", AllOmegaLifeHeal },
        { "PerformanceHeal", PerformanceHeal },
        { "Recoil", Recoil },
        { "SopranoSoothe", SopranoSoothe },
        { "BabbyReset", BabbyReset },
        { "SickRecoil", SickRecoil },
        { "Bansheal", Bansheal },
        { "QuarterHeal", QuarterHeal },
        { "OsculateHeal", OsculateHeal },
        { "Skullsplitter", Skullsplitter },
        { "Bomb", Bomb },
        { "BassQuake", BassQuake },
        { "Basketball", Basketball },
        { "ImUpset", ImUpset },
        { "PowerOfFriendship", PowerOfFriendship }
    };

    /// <summary>
    /// For each item type, the performer stat that adds to outgoing damage (Item1) and the one that
    /// adds to outgoing healing (Item2). Item types with no entry get only the general
    /// OutgoingDamage or OutgoingHealing bonus.
    /// </summary>
    private static readonly Dictionary<ArticyEnums.ItemType, (string, string)> typeOutgoingMapping =
        new Dictionary<ArticyEnums.ItemType, (string, string)>() {
            { ArticyEnums.ItemType.Mod, ("OutgoingModDamage", "OutgoingModHealing") },
            { ArticyEnums.ItemType.Beat, ("OutgoingBeatDamage", "OutgoingBeatHealing") },
            { ArticyEnums.ItemType.Merch, ("OutgoingMerchDamage", "OutgoingMerchHealing") }
        };

    /// <summary>
    /// For each damage type, the performer's outgoing stat (Item1) and the target's incoming stat
    /// (Item2), which stack onto the general percentage bonuses in ApplyDamageModifiers. Physical
    /// uses the Noise stats and Magical the Melody stats; any other damage type adds neither.
    /// </summary>
    private static readonly Dictionary<ArticyEnums.DamageType, (string, string)> damageTypeStatMapping =
        new Dictionary<ArticyEnums.DamageType, (string, string)>() {
            { ArticyEnums.DamageType.Physical, ("OutgoingNoiseDamage", "IncomingNoiseDamage") },
            { ArticyEnums.DamageType.Magical, ("OutgoingMelodyDamage", "IncomingMelodyDamage") }
        };

    /// <summary>
    /// Fraction of the target's defending stat subtracted from the attacking stat in
    /// StandardDamage; 40 Toughness removes 5 points. HeavyLifeHeal and the larger heals also pass
    /// this value as their random bonus fraction.
    /// </summary>
    private const float defenseMult = 0.125f;
    /// <summary>
    /// Spread of the random term in StandardDamage and IgnoreDefenseDamage, plus or minus this
    /// fraction of the attacking stat, so 40 Strength adds between -4 and 4. StandardDamage also
    /// divides it by -10 to get the one-percent-per-point slope below defense.
    /// </summary>
    private const float damageRNGMult = 0.1f;
    /// <summary>
    /// Random bonus fraction for merch heals, taken of the target's own stat; 200 MaxLife adds up
    /// to 6.25.
    /// </summary>
    private const float merchRNGMult = 0.03125f;
    /// <summary>
    /// Severity multipliers for StandardDamage and IgnoreDefenseDamage, from half strength at
    /// Minuscule to four times Medium at Omega. The healing formulas instead use multiples of
    /// severityMinuscule.
    /// </summary>
    private const float severityMinuscule = 0.5f;
    private const float severityLight = 0.75f;
    private const float severityMedium = 1.0f;
    private const float severityHeavy = 1.5f;
    private const float severityMassive = 2.0f;
    private const float severityObscene = 3.0f;
    private const float severityOmega = 4.0f;
    /// <summary>
    /// Scale for formulas that hit every target, about two thirds of the single-target value;
    /// AllHeavy uses 0.6667 × 1.5 ≈ 1.0.
    /// </summary>
    private const float severityAll = 0.6666667f;
    /// <summary>
    /// Scale for Multi variants. Many Multi formulas write out the product as a literal instead,
    /// such as 0.4 for Minuscule (0.5 × 0.8) or 2.4 for Obscene (3.0 × 0.8).
    /// </summary>
    private const float severityMulti = 0.8f;

    /// <summary>
    /// An unknown name is logged first, and the dictionary indexer then throws
    /// KeyNotFoundException, so no caller receives null. Lookups are case-sensitive because the
    /// dictionary uses the default string comparer.
    /// </summary>
    public static Func<Core.FormulaArgs, float> RetrieveFormula(string f) {
        if (formulaMapping.ContainsKey(f) == false) {
            UnityEngine.Debug.LogError("Formula not present: " + f);
        }
        return formulaMapping[f];
    }

    // Nothing.

    public static float None(Core.FormulaArgs args) {
        // Returns zero without reading args, for actions that need a formula entry but deal no
        // amount.
        return 0f;
    }

    /* ********
     * BEATS
     * ********
     * 
     * Beats roll a value within a range; the outgoing and incoming modifiers are applied to it.
     */

    private static float ApplyHealingModifiers(float healingValue, Core.FormulaArgs args) {

        // baseline statistics for both:
        float performerMod = args.performer.Current.GetStatByName("OutgoingHealing");
        // The target side is read separately so that its percentage multiplies the already boosted
        // value instead of being summed with the performer's.
        float targetMod;

        // As with damage, all these stat adjustments are additive.

        // these are all multipliers, so we just go
        // *= (1.0 + value/100.0).

        if (typeOutgoingMapping.ContainsKey(args.typeName)) {
            string typeStat = typeOutgoingMapping[args.typeName].Item2; // the Item2 is the healing stat.
            // The type bonus joins the same sum rather than forming its own factor: 10
            // OutgoingHealing plus 20 OutgoingBeatHealing gives one ×1.3 factor.
            performerMod += args.performer.Current.GetStatByName(typeStat);
        }

        // No clamp is applied, so a summed bonus of -100 gives a factor of zero. Example: a base
        // of 60 with a 20 total bonus becomes 72.
        healingValue *= (1.0f + performerMod / 100.0f);

        // Read from args.target, which can be the performer itself on a self-heal. Example: 72
        // with -25 IncomingHealing becomes 54.
        targetMod = args.target.Current.GetStatByName("IncomingHealing");

        healingValue *= (1.0f + targetMod / 100.0f);

        return healingValue;
    }

    /// <summary>
    /// Scales a raw damage value by two percentage factors: the performer's summed outgoing
    /// bonuses, then the target's summed incoming bonuses. Example: a raw 50 with OutgoingDamage 10
    /// and OutgoingBeatDamage 20 gives ×1.3 = 65, and target IncomingDamage of -20 then gives ×0.8
    /// = 52. Every call looks up the damage type from args.action, even when the item type has no
    /// mapping.
    /// </summary>
    private static float ApplyDamageModifiers(float damageValue, Core.FormulaArgs args) {

        // baseline statistics for both:
        float performerMod = args.performer.Current.GetStatByName("OutgoingDamage");
        // Starts at zero and is overwritten below with IncomingDamage before any type-specific
        // incoming stat is added.
        float targetMod = 0.0f;

        // The damage type is read from the action's slot in the dialogue database.

        ArticyEnums.DamageType slottedDamageType = ArticyEnums.EnumAccessors.GetDamageType(
            DialogueManager.MasterDatabase.GetSlot(args.action, "DamageTypeSlot"));

        // these are all multipliers, so we just go
        // *= (1.0 + value/100.0).

        if (typeOutgoingMapping.ContainsKey(args.typeName)) {
            string typeStat = typeOutgoingMapping[args.typeName].Item1; // the Item1 is the damage stat.
            // Adds the item-type bonus, such as OutgoingBeatDamage, to the same sum as the general
            // bonus.
            performerMod += args.performer.Current.GetStatByName(typeStat);
        }

        // Adds the Noise or Melody outgoing bonus matching the action's damage type.
        if (damageTypeStatMapping.ContainsKey(slottedDamageType)) {
            string typeStat = damageTypeStatMapping[slottedDamageType].Item1;
            performerMod += args.performer.Current.GetStatByName(typeStat);
        }

        // One combined performer factor; a summed bonus of -100 reduces the value to zero.
        damageValue *= (1.0f + performerMod / 100.0f);

        // The target side begins from IncomingDamage and can gain the type-specific incoming stat
        // below; both are summed before a single multiply.
        targetMod = args.target.Current.GetStatByName("IncomingDamage");

        // This uses the same slottedDamageType as the outgoing step, so a Magical action always
        // pairs OutgoingMelodyDamage with IncomingMelodyDamage.
        if (damageTypeStatMapping.ContainsKey(slottedDamageType)) {
            string typeStat = damageTypeStatMapping[slottedDamageType].Item2;
            targetMod += args.target.Current.GetStatByName(typeStat);
        }

        damageValue *= (1.0f + targetMod / 100.0f);

        return damageValue;
    }

    /// <summary>
    /// Shared path for most beats: roll a uniform float with UnityEngine.Random.Range, whose float
    /// overload includes both ends, then apply the damage modifiers. Example: BeatSlickLick rolls 8
    /// to 18, and a roll of 12 with a total ×1.25 factor yields 15.
    /// </summary>
    private static float StandardBeatDamage(float min, float max, Core.FormulaArgs args) {
        return ApplyDamageModifiers(UnityEngine.Random.Range(min, max), args);
    }

    /// <summary>
    /// Healing counterpart of StandardBeatDamage. The roll goes through ApplyHealingModifiers
    /// instead, so outgoing healing stats and the target's IncomingHealing apply.
    /// </summary>
    private static float StandardBeatHealing(float min, float max, Core.FormulaArgs args) {
        return ApplyHealingModifiers(UnityEngine.Random.Range(min, max), args);
    }

    public static float BeatSlickLick(Core.FormulaArgs args) {
        // Base tier rolls 8 to 18 before modifiers; tier II widens this to 14 to 30.
        return StandardBeatDamage(8.0f, 18.0f, args);
    }

    public static float BeatSlickLickII(Core.FormulaArgs args) {
        return StandardBeatDamage(14.0f, 30.0f, args);
    }

    public static float BeatSlickLickIII(Core.FormulaArgs args) {
        // Tier III adds 1.5 per performer level on top of the modified roll. Because the sum
        // happens after ApplyDamageModifiers, percentage bonuses do not scale the level part;
        // level 10 adds 15.
        float levelDamage = args.performer.Level * severityHeavy;
        float beatDamage = StandardBeatDamage(24.0f, 50.0f, args);
        return levelDamage + beatDamage;
    }

    public static float BeatStrongTone(Core.FormulaArgs args) {
        return StandardBeatDamage(10.0f, 16.0f, args);
    }

    public static float BeatStrongToneII(Core.FormulaArgs args) {
        return StandardBeatDamage(18.0f, 26.0f, args);
    }

    /// <summary>
    /// Same level bonus as BeatSlickLickIII over a narrower 32 to 42 roll.
    /// </summary>
    public static float BeatStrongToneIII(Core.FormulaArgs args) {
        float levelDamage = args.performer.Level * severityHeavy;
        float beatDamage = StandardBeatDamage(32.0f, 42.0f, args);
        return levelDamage + beatDamage;
    }

    public static float BeatSimpleSnare(Core.FormulaArgs args) {
        // Equal bounds fix the roll at 13, so only the modifiers change the result.
        return StandardBeatDamage(13.0f, 13.0f, args);
    }

    public static float BeatSimpleSnareII(Core.FormulaArgs args) {
        return StandardBeatDamage(22.0f, 22.0f, args);
    }

    /// <summary>
    /// A fixed 37 plus 1.5 per level; at level 8 with no modifiers this returns 49.
    /// </summary>
    public static float BeatSimpleSnareIII(Core.FormulaArgs args) {
        float levelDamage = args.performer.Level * severityHeavy;
        float beatDamage = StandardBeatDamage(37.0f, 37.0f, args);
        return levelDamage + beatDamage;
    }

    public static float BeatShrubbeat(Core.FormulaArgs args) {
        // Small spread of 5 to 8; tiers II and III move the range up by about five each.
        return StandardBeatDamage(5.0f, 8.0f, args);
    }

    public static float BeatShrubbeatII(Core.FormulaArgs args) {
        return StandardBeatDamage(10.0f, 13.0f, args);
    }

    public static float BeatShrubbeatIII(Core.FormulaArgs args) {
        return StandardBeatDamage(15.0f, 19.0f, args);
    }

    public static float BeatVenomousTune(Core.FormulaArgs args) {
        // A wide 2 to 15 roll, so results vary far more than in Bagpuff's two-point ranges.
        return StandardBeatDamage(2.0f, 15.0f, args);
    }

    public static float BeatVenomousTuneII(Core.FormulaArgs args) {
        return StandardBeatDamage(5.0f, 22.0f, args);
    }

    public static float BeatVenomousTuneIII(Core.FormulaArgs args) {
        return StandardBeatDamage(8.0f, 30.0f, args);
    }

    public static float BeatTootyGust(Core.FormulaArgs args) {
        // Lowest beat ranges in the table, 2 to 4, rising by two per tier.
        return StandardBeatDamage(2.0f, 4.0f, args);
    }

    public static float BeatTootyGustII(Core.FormulaArgs args) {
        return StandardBeatDamage(4.0f, 6.0f, args);
    }

    public static float BeatTootyGustIII(Core.FormulaArgs args) {
        return StandardBeatDamage(6.0f, 8.0f, args);
    }

    public static float BeatBoomin(Core.FormulaArgs args) {
        // 12 to 16 here, then 18 to 24 and 22 to 30 for the higher tiers.
        return StandardBeatDamage(12.0f, 16.0f, args);
    }

    public static float BeatBoominII(Core.FormulaArgs args) {
        return StandardBeatDamage(18.0f, 24.0f, args);
    }

    public static float BeatBoominIII(Core.FormulaArgs args) {
        return StandardBeatDamage(22.0f, 30.0f, args);
    }

    public static float BeatBelter(Core.FormulaArgs args) {
        // Healing beat with no II or III variants; its 24 to 30 roll is scaled by the healing
        // modifiers, not the damage modifiers.
        return StandardBeatHealing(24.0f, 30.0f, args);
    }

    public static float BeatBellow(Core.FormulaArgs args) {
        // Each tier's maximum is twice its minimum: 5 to 10, 7 to 14 and 9 to 18.
        return StandardBeatDamage(5.0f, 10.0f, args);
    }

    public static float BeatBellowII(Core.FormulaArgs args) {
        return StandardBeatDamage(7.0f, 14.0f, args);
    }

    public static float BeatBellowIII(Core.FormulaArgs args) {
        return StandardBeatDamage(9.0f, 18.0f, args);
    }

    public static float BeatSickTrick(Core.FormulaArgs args) {
        // Same doubling pattern as Bellow with larger bounds, from 10 to 20 up to 18 to 36.
        return StandardBeatDamage(10.0f, 20.0f, args);
    }

    public static float BeatSickTrickII(Core.FormulaArgs args) {
        return StandardBeatDamage(14.0f, 28.0f, args);
    }

    public static float BeatSickTrickIII(Core.FormulaArgs args) {
        return StandardBeatDamage(18.0f, 36.0f, args);
    }

    public static float BeatHorndaddy(Core.FormulaArgs args) {
        // Each tier raises both bounds: 11 to 16, 17 to 21, then 22 to 28.
        return StandardBeatDamage(11.0f, 16.0f, args);
    }

    public static float BeatHorndaddyII(Core.FormulaArgs args) {
        return StandardBeatDamage(17.0f, 21.0f, args);
    }

    public static float BeatHorndaddyIII(Core.FormulaArgs args) {
        return StandardBeatDamage(22.0f, 28.0f, args);
    }

    public static float BeatConchonko(Core.FormulaArgs args) {
        // Very wide spread of 4 to 34; per tier the upper bound grows by eight and the lower bound
        // by one.
        return StandardBeatDamage(4.0f, 34.0f, args);
    }

    public static float BeatConchonkoII(Core.FormulaArgs args) {
        return StandardBeatDamage(5.0f, 42.0f, args);
    }

    public static float BeatConchonkoIII(Core.FormulaArgs args) {
        return StandardBeatDamage(6.0f, 50.0f, args);
    }

    public static float BeatSplutterspit(Core.FormulaArgs args) {
        // Healing beat; each tier adds eight to both bounds of the 16 to 21 roll.
        return StandardBeatHealing(16.0f, 21.0f, args);
    }

    public static float BeatSplutterspitII(Core.FormulaArgs args) {
        return StandardBeatHealing(24.0f, 29.0f, args);
    }

    public static float BeatSplutterspitIII(Core.FormulaArgs args) {
        return StandardBeatHealing(32.0f, 37.0f, args);
    }

    public static float BeatBagpuff(Core.FormulaArgs args) {
        // Narrow two-point ranges give nearly constant output: 18 to 20, 24 to 26 and 30 to 32.
        return StandardBeatDamage(18.0f, 20.0f, args);
    }

    public static float BeatBagpuffII(Core.FormulaArgs args) {
        return StandardBeatDamage(24.0f, 26.0f, args);
    }

    public static float BeatBagpuffIII(Core.FormulaArgs args) {
        return StandardBeatDamage(30.0f, 32.0f, args);
    }

    public static float BeatHarpleech(Core.FormulaArgs args) {
        // Eight-point range that moves up by four per tier.
        return StandardBeatDamage(22.0f, 30.0f, args);
    }

    public static float BeatHarpleechII(Core.FormulaArgs args) {
        return StandardBeatDamage(26.0f, 34.0f, args);
    }

    public static float BeatHarpleechIII(Core.FormulaArgs args) {
        return StandardBeatDamage(30.0f, 38.0f, args);
    }

    public static float BeatPartyhearty(Core.FormulaArgs args) {
        // Healing beat rolling 20 to 32 at the base tier; each tier adds eight to both bounds.
        return StandardBeatHealing(20.0f, 32.0f, args);
    }

    public static float BeatPartyheartyII(Core.FormulaArgs args) {
        return StandardBeatHealing(28.0f, 40.0f, args);
    }

    public static float BeatPartyheartyIII(Core.FormulaArgs args) {
        return StandardBeatHealing(36.0f, 48.0f, args);
    }

    public static float BeatShadowscream(Core.FormulaArgs args) {
        // Same eight-point width and four-per-tier step as Harpleech, starting lower at 18.
        return StandardBeatDamage(18.0f, 26.0f, args);
    }

    public static float BeatShadowscreamII(Core.FormulaArgs args) {
        return StandardBeatDamage(22.0f, 30.0f, args);
    }

    public static float BeatShadowscreamIII(Core.FormulaArgs args) {
        return StandardBeatDamage(26.0f, 34.0f, args);
    }

    public static float BeatTwinklethump(Core.FormulaArgs args) {
        // High-floor beat, 32 to 48 at the base tier.
        return StandardBeatDamage(32.0f, 48.0f, args);
    }

    public static float BeatTwinklethumpII(Core.FormulaArgs args) {
        return StandardBeatDamage(37.0f, 53.0f, args);
    }

    public static float BeatTwinklethumpIII(Core.FormulaArgs args) {
        return StandardBeatDamage(42.0f, 57.0f, args);
    }

    public static float BeatStarstrike(Core.FormulaArgs args) {
        // Widest single beat range, 4 to 86, with no higher tiers.
        return StandardBeatDamage(4.0f, 86.0f, args);
    }

    public static float BeatShrubborger(Core.FormulaArgs args) {
        // Shrubborger, Pedalhead and Tingtung use identical ranges per tier (14 to 27, 20 to 33,
        // 28 to 45), so they differ only through the modifiers and the damage type read from each
        // action.
        return StandardBeatDamage(14.0f, 27.0f, args);
    }

    public static float BeatShrubborgerII(Core.FormulaArgs args) {
        return StandardBeatDamage(20.0f, 33.0f, args);
    }

    public static float BeatShrubborgerIII(Core.FormulaArgs args) {
        return StandardBeatDamage(28.0f, 45.0f, args);
    }

    public static float BeatPedalhead(Core.FormulaArgs args) {
        return StandardBeatDamage(14.0f, 27.0f, args);
    }

    public static float BeatPedalheadII(Core.FormulaArgs args) {
        return StandardBeatDamage(20.0f, 33.0f, args);
    }

    public static float BeatPedalheadIII(Core.FormulaArgs args) {
        return StandardBeatDamage(28.0f, 45.0f, args);
    }

    public static float BeatTingtung(Core.FormulaArgs args) {
        return StandardBeatDamage(14.0f, 27.0f, args);
    }

    public static float BeatTingtungII(Core.FormulaArgs args) {
        return StandardBeatDamage(20.0f, 33.0f, args);
    }

    public static float BeatTingtungIII(Core.FormulaArgs args) {
        return StandardBeatDamage(28.0f, 45.0f, args);
    }

    public static float BeatPuppettoot(Core.FormulaArgs args) {
        // Uses the lower range while AbovePercentHealth(0.5f) is true for the performer; otherwise
        // the roll jumps to 28 to 45. The check reads the performer, not the target.
        if (args.performer.AbovePercentHealth(0.5f)) {
            return StandardBeatDamage(14.0f, 27.0f, args);
        }
        return StandardBeatDamage(28.0f, 45.0f, args);
    }

    public static float BeatPuppettootII(Core.FormulaArgs args) {
        if (args.performer.AbovePercentHealth(0.5f)) {
            return StandardBeatDamage(20.0f, 33.0f, args);
        }
        // Below the threshold both bounds exactly double, from 20 to 33 to 40 to 66.
        return StandardBeatDamage(40.0f, 66.0f, args);
    }

    public static float BeatPuppettootIII(Core.FormulaArgs args) {
        if (args.performer.AbovePercentHealth(0.5f)) {
            return StandardBeatDamage(28.0f, 45.0f, args);
        }
        // Doubled range of 56 to 90 at low health.
        return StandardBeatDamage(56.0f, 90.0f, args);
    }

    public static float BeatRats(Core.FormulaArgs args) {
        // Twelve-point range moving up by six per tier.
        return StandardBeatDamage(6.0f, 18.0f, args);
    }

    public static float BeatRatsII(Core.FormulaArgs args) {
        return StandardBeatDamage(12.0f, 24.0f, args);
    }

    public static float BeatRatsIII(Core.FormulaArgs args) {
        return StandardBeatDamage(18.0f, 30.0f, args);
    }

    public static float BeatMakeshiftBeat(Core.FormulaArgs args) {
        // Rolls 32 to 64 through the damage modifiers, then multiplies by a factor drawn from the
        // target's current Life.
        float outputCalc = StandardBeatDamage(32.0f, 64.0f, args);
        // InverseLerp maps Life from 200 to 2000 onto 0 to 1; a Life of 1100 gives 0.5.
        float opponentHealthRatio = Mathf.Clamp(Mathf.InverseLerp(200f, 2000f, args.target.CurrentLife), 0f, 1f);
        // The factor runs from 1 at Life 200 or less to 2 at 2000 or more, and 0.5 gives 1.5, so a
        // modified roll of 40 becomes 60. It is applied after the modifiers, so it scales them as
        // well.
        float healthMult = Mathf.Lerp(1f, 2f, opponentHealthRatio);
        return outputCalc * healthMult;
    }
    
    public static float BeatRinna(Core.FormulaArgs args) {
        // Range width grows by five per tier: 15, 20, then 25.
        return StandardBeatDamage(10.0f, 25.0f, args);
    }

    public static float BeatRinnaII(Core.FormulaArgs args) {
        return StandardBeatDamage(20.0f, 40.0f, args);
    }

    public static float BeatRinnaIII(Core.FormulaArgs args) {
        return StandardBeatDamage(30.0f, 55.0f, args);
    }

    public static float BeatRH(Core.FormulaArgs args) {
        // Healing beat; the roll passes through ApplyHealingModifiers.
        return StandardBeatHealing(35.0f, 60.0f, args);
    }

    public static float BeatRHII(Core.FormulaArgs args) {
        return StandardBeatHealing(50.0f, 85.0f, args);
    }

    public static float BeatRHIII(Core.FormulaArgs args) {
        return StandardBeatHealing(75.0f, 115.0f, args);
    }

    public static float BeatKkwak(Core.FormulaArgs args) {
        // Half the performer's base MaxHype, with no roll and no modifiers; 120 MaxHype returns
        // 60. It reads Base rather than Current, so changes to Current stats do not affect it.
        return args.performer.Base.MaxHype * 0.5f;
    }

    public static float BeatToxicHeckleI(Core.FormulaArgs args) {
        // Twenty-seven-point range that moves up by fourteen per tier.
        return StandardBeatDamage(43.0f, 70.0f, args);
    }

    public static float BeatToxicHeckleII(Core.FormulaArgs args) {
        return StandardBeatDamage(57.0f, 84.0f, args);
    }

    public static float BeatToxicHeckleIII(Core.FormulaArgs args) {
        return StandardBeatDamage(71.0f, 98.0f, args);
    }

    public static float BeatGhoulishWhineI(Core.FormulaArgs args) {
        // Eleven-point range that moves up by thirteen per tier.
        return StandardBeatDamage(27.0f, 38.0f, args);
    }

    public static float BeatGhoulishWhineII(Core.FormulaArgs args) {
        return StandardBeatDamage(40.0f, 51.0f, args);
    }

    public static float BeatGhoulishWhineIII(Core.FormulaArgs args) {
        return StandardBeatDamage(53.0f, 64.0f, args);
    }

    public static float BeatBelchI(Core.FormulaArgs args) {
        // Twenty-point range that moves up by eight per tier.
        return StandardBeatDamage(22.0f, 42.0f, args);
    }

    public static float BeatBelchII(Core.FormulaArgs args) {
        return StandardBeatDamage(30.0f, 50.0f, args);
    }

    public static float BeatBelchIII(Core.FormulaArgs args) {
        return StandardBeatDamage(38.0f, 58.0f, args);
    }

    public static float BeatDemonSlamI(Core.FormulaArgs args) {
        // Wide ranges across tiers: 13 to 60, 17 to 69, then 24 to 75.
        return StandardBeatDamage(13.0f, 60.0f, args);
    }

    public static float BeatDemonSlamII(Core.FormulaArgs args) {
        return StandardBeatDamage(17.0f, 69.0f, args);
    }

    public static float BeatDemonSlamIII(Core.FormulaArgs args) {
        return StandardBeatDamage(24.0f, 75.0f, args);
    }

    public static float BeatTheQuenchI(Core.FormulaArgs args) {
        // Healing beat, 48 to 72 at the base tier.
        return StandardBeatHealing(48.0f, 72.0f, args);
    }

    public static float BeatTheQuenchII(Core.FormulaArgs args) {
        return StandardBeatHealing(60.0f, 94.0f, args);
    }

    public static float BeatTheQuenchIII(Core.FormulaArgs args) {
        return StandardBeatHealing(72.0f, 106.0f, args);
    }

    public static float BeatPowerOfFiendshipI(Core.FormulaArgs args) {
        float randomDamage = StandardBeatDamage(32.0f, 60.0f, args);
        // Adds 0.404 per point of the performer's current Strength after the modifiers, so bonuses
        // do not scale this part; 50 Strength adds 20.2 to the roll.
        float strengthDamage = args.performer.Current.GetStatByName("Strength") * 0.404f;
        return randomDamage + strengthDamage;
    }

    public static float BeatPowerOfFiendshipII(Core.FormulaArgs args) {
        float randomDamage = StandardBeatDamage(44.0f, 72.0f, args);
        float strengthDamage = args.performer.Current.GetStatByName("Strength") * 0.404f;
        return randomDamage + strengthDamage;
    }

    public static float BeatPowerOfFiendshipIII(Core.FormulaArgs args) {
        // Top tier rolls 56 to 84 and adds the same Strength bonus.
        float randomDamage = StandardBeatDamage(56.0f, 84.0f, args);
        float strengthDamage = args.performer.Current.GetStatByName("Strength") * 0.404f;
        return randomDamage + strengthDamage;
    }

    /* **********
     * DAMAGE
     * **********
     * 
     * Damage is based on Severity and the performer's attacking stat against the target's defending stat.
     *
     * 1. as with beats, here we need a generic function:
     */

    private static float StandardDamage(Core.FormulaArgs args, string strengthStatName,
        string defenseStatName, float severityMult, float randomMult) {

        // below the target's defense, damage drops by one percent per point of difference;
        // above it, damage rises by one and a half percent per point.
        float defenseMultiplier =
            args.performer.Current.GetStatByName(strengthStatName) < 
            args.target.Current.GetStatByName(defenseStatName) ? 
            1 - (args.performer.Current.GetStatByName(strengthStatName) - 
            args.target.Current.GetStatByName(defenseStatName)) * 
            damageRNGMult / -10f
            : (args.performer.Current.GetStatByName(strengthStatName) - 
            args.target.Current.GetStatByName(defenseStatName)) * 0.015f + 1f;

        // Result is (attack − defense × 0.125) × 1.25 × severity × defenseMultiplier, then the
        // damage modifiers, then an unmodified random term of plus or minus randomMult × attack.
        // Example: Strength 40 against Toughness 20 at severity 1.0 gives a factor of 1.3 and (40
        // − 2.5) × 1.25 × 1.3 ≈ 60.9, then ±4; Strength 20 against 40 gives a factor of 0.8 and
        // 15. The below-defense factor reaches zero at a 100-point gap.
        return ApplyDamageModifiers((args.performer.Current.GetStatByName(strengthStatName) -
            args.target.Current.GetStatByName(defenseStatName) * defenseMult) 
            * 1.25f * severityMult * defenseMultiplier,
            args) + UnityEngine.Random.Range(-args.performer.Current.GetStatByName(strengthStatName) 
            * randomMult, args.performer.Current.GetStatByName(strengthStatName) * randomMult);
    }

    /// <summary>
    /// Ignores the target's defense: attack × 1.25 × severity × (1 + 0.007 × attack), then
    /// modified, plus the same random term. Example: Strength 50 at severity 1.0 gives 50 × 1.25 ×
    /// 1.35 ≈ 84.4, then ±5. Because the attack stat appears twice, output grows faster than
    /// linearly with Strength.
    /// </summary>
    private static float IgnoreDefenseDamage(Core.FormulaArgs args, string strengthStatName, float severityMult, float randomMult) {

        // For every 100 Strength, we get a bonus of 70%, additive.
        float damageMult = args.performer.Current.GetStatByName(strengthStatName) * 0.007f + 1.0f;

        return ApplyDamageModifiers(args.performer.Current.GetStatByName(strengthStatName) *
            1.25f * severityMult * damageMult, args) + UnityEngine.Random.Range(-args.performer.Current.GetStatByName(strengthStatName) *
            randomMult, args.performer.Current.GetStatByName(strengthStatName) * randomMult);
    }

    /*
     * 2. With the StandardDamage function defined, we build our damage formulas - and there are a lot.
     */

    public static float SingleMinusculePhysical(Core.FormulaArgs args) {
        // Physical formulas read Strength against Toughness; the melodical ones below read Focus
        // against Resistance.
        return StandardDamage(args, "Strength", "Toughness", severityMinuscule, damageRNGMult);
    }

    public static float SingleMinusculePhysicalMulti(Core.FormulaArgs args) {
        // 0.4 is severityMinuscule × severityMulti written out.
        return StandardDamage(args, "Strength", "Toughness", 0.4f, damageRNGMult);
    }

    public static float SingleMinusculePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityMinuscule, damageRNGMult);
    }

    public static float SingleMinusculePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", 0.4f, damageRNGMult);
    }

    public static float AttackPhysical(Core.FormulaArgs args) {
        // Same arguments as SingleLightPhysical, so the two names give identical results.
        return StandardDamage(args, "Strength", "Toughness", severityLight, damageRNGMult);
    }

    public static float SingleLightPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityLight, damageRNGMult);
    }

    public static float SingleLightPhysicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", 0.6f, damageRNGMult);
    }

    public static float SingleLightPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityLight, damageRNGMult);
    }

    public static float SingleLightPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", 0.6f, damageRNGMult);
    }

    public static float SingleMediumPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityMedium, damageRNGMult);
    }

    public static float SingleMediumPhysicalMulti(Core.FormulaArgs args) {
        // Medium Multi passes severityMulti directly because Medium is 1.0.
        return StandardDamage(args, "Strength", "Toughness", severityMulti, damageRNGMult);
    }

    public static float SingleMediumPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityMedium, damageRNGMult);
    }

    public static float SingleMediumPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityMulti, damageRNGMult);
    }

    public static float SingleHeavyPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityHeavy, damageRNGMult);
    }

    public static float SingleHeavyPhysicalMulti(Core.FormulaArgs args) {
        // 1.2 is severityHeavy × severityMulti.
        return StandardDamage(args, "Strength", "Toughness", 1.2f, damageRNGMult);
    }

    public static float SingleHeavyPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityHeavy, damageRNGMult);
    }

    public static float SingleHeavyPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", 1.2f, damageRNGMult);
    }

    public static float SingleMassivePhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityMassive, damageRNGMult);
    }

    public static float SingleMassivePhysicalMulti(Core.FormulaArgs args) {
        // 1.6 is severityMassive × severityMulti.
        return StandardDamage(args, "Strength", "Toughness", 1.6f, damageRNGMult);
    }

    public static float SingleMassivePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityMassive, damageRNGMult);
    }

    public static float SingleMassivePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", 1.6f, damageRNGMult);
    }

    public static float SingleObscenePhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityObscene, damageRNGMult);
    }

    public static float SingleObscenePhysicalMulti(Core.FormulaArgs args) {
        // 2.4 is severityObscene × severityMulti.
        return StandardDamage(args, "Strength", "Toughness", 2.4f, damageRNGMult);
    }

    public static float SingleObscenePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityObscene, damageRNGMult);
    }

    public static float SingleObscenePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", 2.4f, damageRNGMult);
    }

    public static float SingleOmegaPhysical(Core.FormulaArgs args) {
        // Omega has no Multi or IgnoreDef variant and uses the top severity of 4.0.
        return StandardDamage(args, "Strength", "Toughness", severityOmega, damageRNGMult);
    }

    // Now but for Melody.

    public static float SingleMinusculeMelodical(Core.FormulaArgs args) {
        // Focus drives melodical damage; EggieMelodyLevelScale writes this same stat before the
        // pet spider formulas call these.
        return StandardDamage(args, "Focus", "Resistance", severityMinuscule, damageRNGMult);
    }

    public static float SingleMinusculeMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", 0.4f, damageRNGMult);
    }

    public static float AttackMelodical(Core.FormulaArgs args) {
        // Identical to SingleLightMelodical.
        return StandardDamage(args, "Focus", "Resistance", severityLight, damageRNGMult);
    }

    public static float SingleLightMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityLight, damageRNGMult);
    }

    public static float SingleLightMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", 0.6f, damageRNGMult);
    }

    public static float SingleMediumMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityMedium, damageRNGMult);
    }

    public static float SingleMediumMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityMulti, damageRNGMult);
    }

    public static float SingleHeavyMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityHeavy, damageRNGMult);
    }

    public static float SingleHeavyMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", 1.2f, damageRNGMult);
    }

    public static float SingleMassiveMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityMassive, damageRNGMult);
    }

    public static float SingleMassiveMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", 1.6f, damageRNGMult);
    }

    public static float SingleObsceneMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityObscene, damageRNGMult);
    }

    public static float SingleObsceneMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", 2.4f, damageRNGMult);
    }

    public static float SingleOmegaMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityOmega, damageRNGMult);
    }

    public static float AllMinusculePhysical(Core.FormulaArgs args) {
        // Party-wide tiers multiply severityAll by the single-target tier: 0.6667 × 0.5 ≈ 0.333.
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityMinuscule, damageRNGMult);
    }

    public static float AllMinusculePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityMinuscule, damageRNGMult);
    }

    public static float AllMinusculePhysicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * 0.4f, damageRNGMult);
    }

    public static float AllMinusculePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * 0.4f, damageRNGMult);
    }

    public static float AllLightPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityLight, damageRNGMult);
    }

    public static float AllLightPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityLight, damageRNGMult);
    }

    public static float AllLightPhysicalMulti(Core.FormulaArgs args) {
        // Three factors stack: 0.6667 × 0.75 × 0.8 = 0.4.
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityLight * severityMulti, damageRNGMult);
    }

    public static float AllLightPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityLight * severityMulti, damageRNGMult);
    }

    public static float AllMediumPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityMedium, damageRNGMult);
    }

    public static float AllMediumPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityMedium, damageRNGMult);
    }

    public static float AllMediumPhysicalMulti(Core.FormulaArgs args) {
        // Medium is 1.0, so only severityAll and severityMulti remain, about 0.533.
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityMulti, damageRNGMult);
    }

    public static float AllMediumPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityMulti, damageRNGMult);
    }

    public static float AllHeavyPhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityHeavy, damageRNGMult);
    }

    public static float AllHeavyPhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityHeavy, damageRNGMult);
    }

    public static float AllHeavyPhysicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityHeavy * severityMulti, damageRNGMult);
    }

    public static float AllHeavyPhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityHeavy * severityMulti, damageRNGMult);
    }

    public static float AllMassivePhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityMassive, damageRNGMult);
    }

    public static float AllMassivePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityMassive, damageRNGMult);
    }

    public static float AllMassivePhysicalMulti(Core.FormulaArgs args) {
        // 1.6 again stands for Massive × Multi, giving about 1.067.
        return StandardDamage(args, "Strength", "Toughness", severityAll * 1.6f, damageRNGMult);
    }

    public static float AllMassivePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * 1.6f, damageRNGMult);
    }

    public static float AllObscenePhysical(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityObscene, damageRNGMult);
    }

    public static float AllObscenePhysicalIgnoreDef(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityObscene, damageRNGMult);
    }

    public static float AllObscenePhysicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityObscene * severityMulti, damageRNGMult);
    }

    public static float AllObscenePhysicalIgnoreDefMulti(Core.FormulaArgs args) {
        return IgnoreDefenseDamage(args, "Strength", severityAll * severityObscene * severityMulti, damageRNGMult);
    }

    public static float AllOmegaPhysical(Core.FormulaArgs args) {
        // Largest party-wide physical multiplier, 0.6667 × 4 ≈ 2.667.
        return StandardDamage(args, "Strength", "Toughness", severityAll * severityOmega, damageRNGMult);
    }

    public static float PerformancePhysical(Core.FormulaArgs args) {
        // Party level divided by 20 is the interpolation factor; Mathf.Lerp clamps it to 0..1, so
        // levels past 20 give the same bonus as level 20.
        float statLevel = CommonObjects.GetParty().level / 20f;
        // At level 10 (factor 0.5) the flat range is 175 to 262.5; at level 0 it is 100 to 150.
        float perfAddDmgLow = Mathf.Lerp(100, 250, statLevel);
        float perfAddDmgHigh = Mathf.Lerp(150, 375, statLevel);
        // The flat roll is added outside StandardDamage, so neither the modifiers nor the defense
        // affect it. The stat part uses 0.6667 × 2.0 ≈ 1.333.
        return UnityEngine.Random.Range(perfAddDmgLow, perfAddDmgHigh) + StandardDamage(args, "Strength", "Toughness", severityAll * severityMassive, damageRNGMult);
    }

    public static float AllMinusculeMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityMinuscule, damageRNGMult);
    }

    public static float AllMinusculeMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * 0.4f, damageRNGMult);
    }

    public static float AllLightMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityLight, damageRNGMult);
    }

    public static float AllLightMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityLight * severityMulti, damageRNGMult);
    }

    public static float AllMediumMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityMedium, damageRNGMult);
    }

    public static float AllMediumMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityMulti, damageRNGMult);
    }

    public static float AllHeavyMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityHeavy, damageRNGMult);
    }

    public static float AllHeavyMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityHeavy * severityMulti, damageRNGMult);
    }

    public static float AllMassiveMelodical(Core.FormulaArgs args) {
        // Uses severityMassive, the party-wide Massive tier.
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityMassive, damageRNGMult);
    }

    public static float AllMassiveMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityMassive * severityMulti, damageRNGMult);
    }

    public static float AllObsceneMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityObscene, damageRNGMult);
    }

    public static float AllObsceneMelodicalMulti(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityObscene * severityMulti, damageRNGMult);
    }

    public static float AllOmegaMelodical(Core.FormulaArgs args) {
        return StandardDamage(args, "Focus", "Resistance", severityAll * severityOmega, damageRNGMult);
    }

    public static float PerformanceMelodical(Core.FormulaArgs args) {
        float statLevel = CommonObjects.GetParty().level / 20f;
        float perfAddDmgLow = Mathf.Lerp(100, 250, statLevel);
        float perfAddDmgHigh = Mathf.Lerp(150, 375, statLevel);
        // Same flat bonus as PerformancePhysical, but the stat part uses the Obscene tier, 0.6667
        // × 3.0 = 2.0, with Focus against Resistance.
        return UnityEngine.Random.Range(perfAddDmgLow, perfAddDmgHigh) + StandardDamage(args, "Focus", "Resistance", severityAll * severityObscene, damageRNGMult);
    }

    /*
     * 3. More functions.
     */

    public static float PetBirdDamage(Core.FormulaArgs args) {
        // Rolls 1 to 500 through the damage modifiers; the Boosted form raises the cap to 999.
        return StandardBeatDamage(1.0f, 500.0f, args);
    }

    public static float PetBirdDamageBoosted(Core.FormulaArgs args) {
        return StandardBeatDamage(1.0f, 999.0f, args);
    }

    public static float PetBirdHeal(Core.FormulaArgs args) {
        // Uses the same StandardBeatDamage path and range as PetBirdDamage, so the damage
        // modifiers and the action's damage type apply to this amount.
        return StandardBeatDamage(1.0f, 500.0f, args);
    }

    public static float PetBirdHealBoosted(Core.FormulaArgs args) {
        return StandardBeatDamage(1.0f, 999.0f, args);
    }

    public static float PetCuttleDamageAll(Core.FormulaArgs args) {
        // Boosted cuttle variants double both bounds, from 11 to 27 up to 22 to 54.
        return StandardBeatDamage(11.0f, 27.0f, args);
    }

    public static float PetCuttleDamageAllBoosted(Core.FormulaArgs args) {
        return StandardBeatDamage(22.0f, 54.0f, args);
    }

    public static float PetCuttleDamageSingle(Core.FormulaArgs args) {
        // Single-target cuttle rolls 24 to 48, doubled to 48 to 96 when boosted.
        return StandardBeatDamage(24.0f, 48.0f, args); }

    public static float PetCuttleDamageSingleBoosted(Core.FormulaArgs args) {
        return StandardBeatDamage(48.0f, 96.0f, args);
    }

    // Fish

    public static float PetFishHealSelf(Core.FormulaArgs args) {
        // Fish heals are a flat share of the target's base MaxLife with no modifiers or roll; 400
        // MaxLife heals 80 here and 120 when boosted.
        return args.target.Base.MaxLife * 0.2f;
    }

    public static float PetFishHealSelfBoosted(Core.FormulaArgs args) {
        return args.target.Base.MaxLife * 0.3f;
    }

    public static float PetFishHealBand(Core.FormulaArgs args) {
        // Band heal takes 15 percent, or 25 when boosted; 400 MaxLife gives 60 or 100.
        return args.target.Base.MaxLife * 0.15f;
    }

    public static float PetFishHealBandBoosted(Core.FormulaArgs args) {
        return args.target.Base.MaxLife * 0.25f;
    }

    public static float PetFishRevive(Core.FormulaArgs args) {
        // Revive amount is 7.5 percent of base MaxLife, or 15 when boosted; 400 gives 30 or 60.
        return args.target.Base.MaxLife * 0.075f;
    }

    public static float PetFishReviveBoosted(Core.FormulaArgs args) {
        return args.target.Base.MaxLife * 0.15f;
    }

    /// <summary>
    /// Overwrites the performer's current Focus with a value from party level, replacing whatever
    /// Focus it had. The spider formulas read that stat right after, so this call must come first.
    /// </summary>
    private static void EggieMelodyLevelScale(Core.FormulaArgs args) {
        var statLevel = CommonObjects.GetParty().level / 20f;
        // Focus runs from 20 at level 0 to 80 at level 20 or above; level 10 gives 50.
        var eggieScaledMelody = Mathf.Lerp(20, 80, statLevel);
        args.performer.Current.SetStat("Focus", eggieScaledMelody);
    }

    /// <summary>
    /// Each spider formula scales Focus and then reuses a melodical formula, so the target's
    /// Resistance still counts.
    /// </summary>
    public static float PetSpiderDamageSingleLight(Core.FormulaArgs args) { EggieMelodyLevelScale(args); return SingleLightMelodical(args); }

    public static float PetSpiderDamageSingleMedium(Core.FormulaArgs args) { EggieMelodyLevelScale(args); return SingleMediumMelodical(args); }

    public static float PetSpiderDamageSingleHeavy(Core.FormulaArgs args) { EggieMelodyLevelScale(args); return SingleHeavyMelodical(args); }

    public static float PetSpiderDamageAllHeavy(Core.FormulaArgs args) { EggieMelodyLevelScale(args); return AllHeavyMelodical(args); }

    /// <summary>
    /// AllMassiveMelodical uses Massive severity, so this hits at the Massive tier.
    /// </summary>
    public static float PetSpiderDamageAllMassive(Core.FormulaArgs args) { EggieMelodyLevelScale(args); return AllMassiveMelodical(args); }

    public static float Kill(Core.FormulaArgs args) {
        // Returns the damage calculator's current damageCap as the amount; unlike Death, it leaves
        // applyDamageCap unchanged.
        return CommonObjects.GetDamageCalc().damageCap; 
    }

    public static float Death(Core.FormulaArgs args) {
        // Clears both flags on args, then returns the target's full base MaxLife.
        args.showDamageNumbers = false;
        args.applyDamageCap = false;
        return args.target.Base.MaxLife; 
    }

    public static float XZone(Core.FormulaArgs args) { // Only hits targets well below the performer's level; two levels below, a third of them are spared.
        args.showDamageNumbers = false;
        args.applyDamageCap = false;

        // The integer Range excludes its upper bound, so rand is 0, 1 or 2 with equal odds.
        var rand = UnityEngine.Random.Range(0, 3);
        // Example with performer level 10: targets at 9 or above get 0; at 8 they get full MaxLife
        // unless rand is 0; at 7 or below they always get full MaxLife.
        if (!(args.target.Level >= args.performer.Level - 1 ||
            (args.target.Level == args.performer.Level - 2 && rand == 0))) {
            return args.target.Base.MaxLife;
        }

        // Spared targets take zero, but the flags cleared above stay cleared.
        return 0f;
    }

    public static float Pct65CurrentHpDmg(Core.FormulaArgs args) {
        // Current-Life percentages: 300 Life takes 195 here, 120 at 40 percent, 99 at 33 and 30 at
        // 10. These formulas do not touch applyDamageCap.
        return args.target.CurrentLife * 0.65f;
    }

            public static float Pct40CurrentHpDmg(Core.FormulaArgs args) {
        return args.target.CurrentLife * 0.40f;
    }

            public static float Pct33CurrentHpDmg(Core.FormulaArgs args) {
        return args.target.CurrentLife * 0.33f;
    }

             public static float Pct10CurrentHpDmg(Core.FormulaArgs args) {
        return args.target.CurrentLife * 0.1f;
    }

    public static float Pct50MaximumHpDmg(Core.FormulaArgs args) {
        // Maximum-Life percentages clear the cap flag first; 400 MaxLife takes 200 here and 400 in
        // Pct100MaximumHpDmg.
        args.applyDamageCap = false;
        return args.target.Base.MaxLife * 0.50f;
    }

    public static float Pct100MaximumHpDmg(Core.FormulaArgs args) {
        args.applyDamageCap = false;
        return args.target.Base.MaxLife;
    }

    public static float MaelPartExplode(Core.FormulaArgs args) { // It explodes.
        // Returns a fixed amount with the cap flag cleared; no stats are read.
        args.applyDamageCap = false;
        return 122500f;
    }

    // Half of the target's maximum Life, capped at 180.
    public static float Bomb(Core.FormulaArgs args) {
        // Mathf.Clamp also floors the value at zero; 250 MaxLife gives 125, and 500 gives 180.
        return (Mathf.Clamp(args.target.Base.MaxLife * 0.5f, 0, 180));
    }

    public static float BassQuake(Core.FormulaArgs args) {
        Combat.CombatMain combatMain = CommonObjects.GetCombatMain();

        // the longer the quake is held, the heavier it hits.
        float bpmTime = combatMain.special.BassQuakeContinuousTime / combatMain.damCalc.actionTimeMaximum;

        // The held fraction raises the severity from Heavy: 1.5 at 0, about 2.0 at 0.5 and about
        // 2.5 at 1.0. The fraction is not clamped, so holding past actionTimeMaximum keeps raising
        // it.
        float bassQuakeSeverity = severityHeavy * (1.0f + bpmTime * severityAll);

        // Physical path, Strength against Toughness.
        return StandardDamage(args, "Strength", "Toughness", bassQuakeSeverity, damageRNGMult);
    }

    public static float Basketball(Core.FormulaArgs args) {
        // The score lives on the shared SpecialProperties object, so each call raises it for later
        // calls; this formula both reads and writes that state.
        Combat.SpecialProperties special = CommonObjects.GetCombatMain().special;

        // Each evaluation scores two points before the clamp to basketballMaxPoints, so evaluating
        // the formula again changes the next result.
        special.BasketballScoredPoints += 2;
        special.BasketballScoredPoints = Mathf.Clamp(special.BasketballScoredPoints, 
            0, special.basketballMaxPoints);

        // Five tiers, Minuscule through Massive, indexed by the potency computed below.
        float[] basketballSeverities = new float[] {
            severityMinuscule, severityLight, severityMedium,
            severityHeavy, severityMassive
        };

        // The potency of the attack rises one severity step every two points scored.
        int potency = (special.BasketballScoredPoints) / 2 - 1;

        // Index trace: 2 points gives 0 (Minuscule), 4 gives 1 (Light), and 10 gives 4 (Massive).
        // The index has to stay within 0..4, which requires basketballMaxPoints of 10 or less.
        return StandardDamage(args, "Strength", "Toughness", 
            basketballSeverities[potency], damageRNGMult);
    }

    /// <summary>
    /// Melodical attack whose severity grows with the number of negative effects in the player
    /// stave's current measure effects.
    /// </summary>
    public static float ImUpset(Core.FormulaArgs args) {
        Combat.CombatMain combatMain = CommonObjects.GetCombatMain();

        // first count the effects:
        int bramhStrength = 0;
        // Counts each slot whose effect has Negative polarity; other polarities add nothing, and
        // an empty list leaves the count at zero.
        foreach (Combat.Stave.Slot effect in combatMain.playerStave.GetMeasureEffects()) {
            if (ArticyEnums.EnumAccessors.GetPolarity(effect.effect) == ArticyEnums.EffectPolarity.Negative) {
                bramhStrength += 1;
            }
        }

        // the more negative effects land, the stronger the attack.
        float bramhedSeverity = severityLight + bramhStrength * 0.2f;

        // No negative effects gives Light (0.75), three give 0.75 + 0.6 = 1.35, and five reach
        // 1.75, above Heavy. The count has no upper bound.
        return StandardDamage(args, "Focus", "Resistance",
            bramhedSeverity, damageRNGMult);
    }

    /* ********************
     * HEALING
     * ********************
     * 
     * Healing scales with the performer's Focus and the severity, then gets the healing modifiers
     * and a random bonus.
     */

    private static float StandardHealing(Core.FormulaArgs args, float severityMultiplier, float randomMultiplier) {
        // Base heal is the performer's current Focus times the severity multiplier; Focus 40 at
        // MediumLifeHeal's 3.0 gives 120.
        float output = args.performer.Current.Focus * severityMultiplier;

        // Modifiers apply before the random bonus, so the bonus scales with the modified value.
        output = ApplyHealingModifiers(output, args);

        // still want some RNG in there.
        output += UnityEngine.Random.Range(0.0f, output * randomMultiplier);

        // The bonus only adds: 120 with a fraction of 0.1875 ends between 120 and 142.5.
        return output;
    }

    public static float MinusculeLifeHeal(Core.FormulaArgs args) {
        // Single-target Focus multipliers run 1, 2, 3, 5, 7.5, 10 and 15 from Minuscule to Omega,
        // each written as severityMinuscule times a factor.
        return StandardHealing(args, severityMinuscule * 2.0f, 0.25f);
    }

    public static float LightLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 4.0f, 0.25f);
    }

    public static float MediumLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 6.0f, 0.1875f);
    }

    public static float HeavyLifeHeal(Core.FormulaArgs args) {
        // From Heavy upward the random bonus fraction is defenseMult, 0.125.
        return StandardHealing(args, severityMinuscule * 10.0f, defenseMult);
    }

    public static float MassiveLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 15.0f, defenseMult);
    }

    public static float ObsceneLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 20.0f, defenseMult);
    }

    public static float OmegaLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 30.0f, defenseMult);
    }

    public static float AllMinusculeLifeHeal(Core.FormulaArgs args) {
        // Party-wide heals use between half and two thirds of the matching single multiplier: 0.5,
        // 1, 2, 3, 4.5, 6 and 9 times Focus.
        return StandardHealing(args, severityMinuscule * 1.0f, 0.25f);
    }

    public static float AllLightLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 2.0f, 0.25f);
    }

    public static float AllMediumLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 4.0f, 0.25f);
    }

    public static float AllHeavyLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 6.0f, 0.1875f);
    }

    public static float AllMassiveLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 9.0f, defenseMult);
    }

    public static float AllObsceneLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 12.0f, defenseMult);
    }

    public static float AllOmegaLifeHeal(Core.FormulaArgs args) {
        return StandardHealing(args, severityMinuscule * 18.0f, defenseMult);
    }

    public static float PerformanceHeal(Core.FormulaArgs args) {
        // Same level-based flat roll as the performance attacks, added outside the healing
        // modifiers; the Focus part uses a multiplier of 4.
        float statLevel = CommonObjects.GetParty().level / 20f;
        float perfAddHealLow = Mathf.Lerp(100, 250, statLevel);
        float perfAddHealHigh = Mathf.Lerp(150, 375, statLevel);
        return UnityEngine.Random.Range(perfAddHealLow, perfAddHealHigh) + StandardHealing(args, severityMinuscule * 8.0f, defenseMult);
    }

    public static float Recoil(Core.FormulaArgs args) {
        // A random fraction of 0.0625 keeps the result close to 1 × Focus after modifiers.
        return StandardHealing(args, severityMinuscule * 2.0f, 0.0625f);
    }

    public static float SopranoSoothe(Core.FormulaArgs args) {
        // Twice Recoil's multiplier, 2 × Focus, with the same narrow bonus.
        return StandardHealing(args, severityMinuscule * 4.0f, 0.0625f);
    }

    public static float BabbyReset(Core.FormulaArgs args) {
        // Reads the target's Current MaxLife, whereas the pet fish formulas read Base.
        return args.target.Current.MaxLife * 0.20f; // 20 percent of maximum Life.
    }

    /* ************************
     * MERCH HEALS AND REVIVES
     * ************************
     * 
     * Merch heals scale with the target's own maximum stats, plus a small random bonus.
     */

    private static float StandardMerchHeal(Core.FormulaArgs args, string statName, float severityMult, float randomMult) {
        // The target's own stat times the severity, through the healing modifiers, plus an
        // unmodified bonus of up to merchRNGMult of that stat. The modifiers read the performer's
        // healing stats and the target's IncomingHealing. Example: MaxLife 200 at 0.33 gives 66
        // before modifiers, plus 0 to 6.25.
        return ApplyHealingModifiers(args.target.Current.GetStatByName(statName) * severityMult, args) + UnityEngine.Random.Range(0.0f, args.target.Current.GetStatByName(statName) * randomMult);
    }

    public static float MerchSingleMinusculeLifeHeal(Core.FormulaArgs args) {
        return StandardMerchHeal(args, "MaxLife", 0.33f, merchRNGMult);
    }

    public static float MerchSingleLightLifeHeal(Core.FormulaArgs args) {
        return StandardMerchHeal(args, "MaxLife", 0.66f, merchRNGMult);
    }

    public static float MerchSingleFullLifeHeal(Core.FormulaArgs args) {
        // Full heal equal to the target's current MaxLife with no modifiers, so bonuses and
        // penalties do not change it.
        return args.target.Current.MaxLife;
    }

    public static float MerchSingleMinusculeHypeHeal(Core.FormulaArgs args) {
        // Hype variants read MaxHype through the same path.
        return StandardMerchHeal(args, "MaxHype", 0.33f, merchRNGMult);
    }

    public static float MerchSingleLightHypeHeal(Core.FormulaArgs args) {
        return StandardMerchHeal(args, "MaxHype", 0.66f, merchRNGMult);
    }

    public static float MerchSingleFullHypeHeal(Core.FormulaArgs args) {
        return args.target.Current.MaxHype;
    }

    public static float Skullsplitter(Core.FormulaArgs args) {
        // Flat 15 to 30 roll with no stats or modifiers.
        return UnityEngine.Random.Range(15.0f, 30.0f);
    }

    public static float MerchLightRevive(Core.FormulaArgs args) { // revives are determined by the target you're healing and not the implement.
        // A quarter of current MaxLife with no modifiers; 400 gives 100.
        return args.target.Current.MaxLife * 0.25f;
    }

    public static float MerchMediumRevive(Core.FormulaArgs args) {
        // Half of current MaxLife; 400 gives 200.
        return args.target.Current.MaxLife * 0.5f;
    }

    public static float Bansheal(Core.FormulaArgs args) {
        // A fixed 100 before the healing modifiers; a 20 total outgoing bonus with no incoming
        // stat gives 120.
        float baseAmount = 100;
        return ApplyHealingModifiers(baseAmount, args);
    }

    public static float QuarterHeal(Core.FormulaArgs args) {
        // Same amount as MerchLightRevive, a quarter of current MaxLife.
        return args.target.Current.MaxLife * 0.25f;
    }

    public static float SickRecoil(Core.FormulaArgs args) {
        // A fixed 25 through the healing modifiers.
        return ApplyHealingModifiers(25.0f, args);
    }

    public static float OsculateHeal(Core.FormulaArgs args) {
        // The integer Random.Range excludes its maximum, so the base is a whole number from 1 to
        // 499 before modifiers.
        return ApplyHealingModifiers(UnityEngine.Random.Range(1, 500), args);
    }

    // Heals less when the performer targets itself.

    public static float PowerOfFriendship(Core.FormulaArgs args) {
        // ReferenceEquals tests object identity, so a separate object with the same stats counts
        // as another target. Self-heals use 0.5 × Focus and heals on others use 2 × Focus, both
        // with a 25 percent bonus fraction.
        if (ReferenceEquals(args.target, args.performer)) {
            return AllMinusculeLifeHeal(args);
        }
        return AllMediumLifeHeal(args);
    }
}
