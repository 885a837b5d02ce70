/*
 * Extension methods that read a named integer field from a Dialogue System Item and cast it to the
 * matching enum type, so callers get a typed value instead of a raw field lookup.
 */
using PixelCrushers.DialogueSystem;

namespace ArticyEnums
{
    public static class EnumAccessors
    {
        /// <summary>
        /// The cast does not check that the stored integer is a defined member of the enum, so any
        /// number in the field passes through unchanged.
        /// </summary>
        public static DamageHealing GetDamageHealing(this Item effect) { return (DamageHealing)effect.LookupInt("DamageHealing"); }
        public static DamageType GetDamageType(this Item effect) { return (DamageType)effect.LookupInt("DamageType"); }
        public static FormulaApplication GetFormulaApplication(this Item effect) { return (FormulaApplication)effect.LookupInt("FormulaApplication"); }
        public static StatUsageList GetStatUsageList(Item effect) { return (StatUsageList)effect.LookupInt("StatUsageList"); }
        public static StaveTargeting GetStaveTargeting(this Item effect) { return (StaveTargeting)effect.LookupInt("StaveTargeting"); }
        public static StaveTargetingStyle GetStaveTargetingStyle(this Item effect) { return (StaveTargetingStyle)effect.LookupInt("StaveTargetingStyle"); }
        public static UsageTargeting GetUsageTargeting(this Item effect) { return (UsageTargeting)effect.LookupInt("UsageTargeting"); }
        public static ModBehavior GetModBehavior(this Item effect) { return (ModBehavior)effect.LookupInt("ModBehavior"); }
        /// <summary>
        /// Reads the field titled EffectPolarity, a title that differs from this method's name.
        /// </summary>
        public static EffectPolarity GetPolarity(this Item effect) { return (EffectPolarity)effect.LookupInt("EffectPolarity"); }
        public static ActionType GetActionType(this Item action) { return (ActionType)action.LookupInt("ActionType"); }
    }
}
