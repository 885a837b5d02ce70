/*
 * Declares the game's shared enumerations, each with explicit numeric values. ActionType,
 * SkipType, ModBehavior and ItemType start at 0. Every other enum here starts at 1, so its default
 * value of 0 matches no named member.
 */
using System;
using UnityEngine;


namespace ArticyEnums
{
    public enum ActionType
	{
		Regular = 0,
		Performance = 1,
		Encore = 2,
	}

	public enum DamageHealing
	{
		Damage = 1,
		Healing = 2,
		None = 3,
	}

	public enum DamageType
	{
		Physical = 1,
		Magical = 2,
		Beat = 3,
		None = 4,
	}

	public enum EffectPolarity
	{
		Positive = 1,
		Negative = 2,
		Neutral = 3,
		None = 4,
	}

	public enum FormulaApplication
	{
		Life = 1,
		Hype = 2,
	}

	public enum SkipType
	{
		CantSkipNoMessage = 0,
		CantSkipWithMessage = 1,
		Warp = 2,
		FastForward = 3,
	}

	public enum StatUsageList
	{
		Definition = 1,
		Additive = 2,
		Percent = 3,
	}

	public enum StaveTargeting
	{
		Self = 1,
		Other = 2,
		All = 3,
	}

	public enum StaveTargetingStyle
	{
		Constant = 1,
		Multiply = 2,
	}

	public enum UsageTargeting
	{
		Self = 1,
		Party = 2,
		Single = 3,
		All = 4,
		Dead = 5,
		SingleAlly = 6,
	}
    
    public enum ModBehavior
    {
        Shield = 0,
        Empower = 1,
        Dampen = 2,
        Invert = 3,
        Lock = 4,
        None = 5
    }

    /// <summary>
    /// TurnMenuItem checks items against Merch to decide whether to show an entry's frame.
    /// </summary>
    public enum ItemType
    {
        Mod = 0,
        Beat = 1,
        Patch = 2,
        Merch = 3,
        Stock = 4,
        Key = 5
    }
}
