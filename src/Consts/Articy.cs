namespace Consts
{
	/// <summary>
	/// Wrapper class for Articy property names.
	/// </summary>
    public class Articy
    {
        /// <summary>
        /// Name is a standard property that every Object has.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Technical Name is a standard property that every Object has.
        /// </summary>
        public const string TechnicalName = "Technical Name";

        /// <summary>
        /// CodeName can be used to give assets a readable but unchanging key.
        /// </summary>
        public const string CodeName = "CodeName";

        /// <summary>
        /// Used for System Text.
        /// </summary>
        public const string DisplayName = "DisplayName";

        /// <summary>
        /// Used for Marketplace objects.
        /// </summary>
        public const string Price = "Price";

        /// <summary>
        /// Used for Actor Objects
        /// </summary>
        public const string FMODNickname = "FMODNickname";

        /// <summary>
        /// Used for Actor and Enemy Objects
        /// </summary>
        public const string SpecialProperty = "SpecialProperty";

        /// <summary>
        /// Special Actor mapping character.
        /// </summary>
        public const string ActorMappingsSeparator = ";";

        /// <summary>
        /// Mod icon property name
        /// </summary>
        public const string IconSlot = "IconSlot";

        /// <summary>
        /// Mod flavor text property name
        /// </summary>
        public const string FlavorText = "FlavorText";

        /// <summary>
        /// Mod effect text property name
        /// </summary>
        public const string EffectText = "EffectText";

        /// <summary>
        /// Name of the Crowdsurfing variable in Articy.
        /// </summary>
        public const string CrowdsurfVariable = "Pokalyps.Crowdsurfing";

        /// <summary>
        /// Name of the Class Change variable in Articy.
        /// </summary>
        public const string CanClassChangeVariable = "Common.CanClassChange";

        /// <summary>
        /// Name of the current Fast Travel variable in Articy.
        /// </summary>
        public const string CurrentFastTravelVariable = "Common.CurrentFastTravel";

        /// <summary>
        /// Name of the Door Kick variable in Articy.
        /// </summary>
        public const string DoorKickTotalVariable = "Door.KickTotal";

        /// <summary>
        /// Name of the Hoho Minigame variable in Articy.
        /// </summary>
        public const string HohoSnowmanVariable = "Hoho.SnowmanScore";

        /// <summary>
        /// Name of the Drink variable in Articy.
        /// </summary>
        public const string HohoDrinkVariable = "Hoho.Drink";

        /// <summary>
        /// Name of the Hubbs Free variable in Articy.
        /// </summary>
        public const string HubbsFreeVariable = "Bus.EgoHubbsFree";

        /// <summary>
        /// Name of the Mont Champe defeat variable in Articy.
        /// </summary>
        public const string PokChampDefeatedVariable = "Dream.PokChampDefeated";
		
		/// <summary>
		///	Report the equipment of an ArtifyActor.
		/// </summary>
		public const string DefaultClass = "DefaultClass";
		/// <summary>
		/// These are the database field names for an actor's initial equipment. They follow
		/// DefaultClass, which is documented just above.
		/// </summary>
		public const string StartingMods = "StartingMods";
		public const string StartingPatches = "StartingPatches";
		public const string StartingMerch = "StartingMerch";

        /// <summary>
        /// FAVORED FOR EXPANSION
        /// Report the field ability of an Actor.
        /// </summary>
        public const string FieldAbilityName = "FieldAbilityName";
		
        /// <summary>
        /// Portrait Variable for Articy to point this Actor at.
        /// </summary>
        public const string PortraitVariable = "PortraitVariable";

        /// <summary>
        /// Define an index on save of selected portrait effect.
        /// </summary>
        public const string PortraitIndex = "PortraitIndex";

        /// <summary>
        /// Report the panel color of a dialogue actor.
        /// </summary>
        public const string PanelColor = "PanelColor";

        /// <summary>
        /// Report the panel text color of a dialogue actor.
        /// </summary>
        public const string PanelTextColor = "PanelTextColor";

        /// <summary>
        /// Report the typewriter pace of any actor's speech.
        /// </summary>
        public const string CharactersPerSecond = "CharactersPerSecond";

        /// <summary>
        /// Report the location to find a Voice's audio clips.
        /// </summary>
        public const string VoiceTextureDirectory = "VoiceTextureDirectory";

        /// <summary>
        /// Report the visual pitch of actor voices.
        /// </summary>
        public const string VoicePitch = "VoicePitch";

        /// <summary>
		/// Used by Actor when mapping character and by Merch Sale items.
		/// When mapping, this represents the "row" of the letter in the 
		/// Asset of the marketplace item that the Actor will use.
		/// When selling, this represents the name of the Default Actor for the item.
		/// </summary>
		public const string DefaultActor = "DefaultActor";

		// BATTLER

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// maximum amount of life.
		/// </summary>
        public const string MaxLife = "MaxLife";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// maximum amount of hype.
		/// </summary>
        public const string MaxHype = "MaxHype";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// outgoing damage from melody attacks.
		/// </summary>
        public const string Focus = "Focus";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// amount of hype regen after turn.
		/// </summary>
        public const string Spirit = "Spirit";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// resistance to negative status effects.
		/// </summary>
        public const string Resistance = "Resistance";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// outgoing damage from noise attacks.
		/// </summary>
        public const string Strength = "Strength";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// incoming damage reduction.
		/// </summary>
        public const string Toughness = "Toughness";

		/// <summary>
		/// Stat identifier used in both Battler data and UI strings as the
		/// combat priority.
		/// </summary>
        public const string Speed = "Speed";

        /// <summary>
        /// The property to hold the StatUsageList object.
        /// This has none of it's own Articy Property entries.
        /// </summary>
        public const string StatUsageList = "StatUsageList";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// reduction to incoming damage.
		/// </summary>
		public const string IncomingDamage = "IncomingDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// reduction to incoming noise damage.
		/// </summary>
		public const string IncomingNoiseDamage = "IncomingNoiseDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// reduction to incoming melody damage.
		/// </summary>
		public const string IncomingMelodyDamage = "IncomingMelodyDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to incoming healing.
		/// </summary>
		public const string IncomingHealing = "IncomingHealing";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of a percent-based
		/// bonus to outgoing damage.
		/// </summary>
		public const string OutgoingDamage = "OutgoingDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing noise damage.
		/// </summary>
		public const string OutgoingNoiseDamage = "OutgoingNoiseDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing melody damage.
		/// </summary>
		public const string OutgoingMelodyDamage = "OutgoingMelodyDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Beat damage.
		/// </summary>
		public const string OutgoingBeatDamage = "OutgoingBeatDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Mod damage.
		/// </summary>
		public const string OutgoingModDamage = "OutgoingModDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Merch damage.
		/// </summary>
		public const string OutgoingMerchDamage = "OutgoingMerchDamage";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of a percent-based
		/// bonus to outgoing healing.
		/// </summary>
		public const string OutgoingHealing = "OutgoingHealing";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Beat healing.
		/// </summary>
		public const string OutgoingBeatHealing = "OutgoingBeatHealing";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Mod healing.
		/// </summary>
		public const string OutgoingModHealing = "OutgoingModHealing";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// bonus to outgoing Merch healing.
		/// </summary>
		public const string OutgoingMerchHealing = "OutgoingMerchHealing";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// increase to Life Regen per turn.
		/// </summary>
		public const string LifeRegen = "LifeRegen";

		/// <summary>
		/// Stat identifier used in Gear stats for purposes of percent-based
		/// increase to Special Hype Regen (Spirit) per turn.
		/// </summary>
		public const string SpecialHypeRegen = "SpecialHypeRegen";

		/// <summary>
		/// Report the cost of a merch item.
		/// </summary>
		public const string StockCost = "StockCost";

		/// <summary>
		/// Report the amount of times you can consume a stock item.
		/// </summary>
		public const string StockAmount = "StockAmount";

        /// <summary>
        /// Indentifies a Stock item for Artists that contains field item.
        /// </summary>
        public const string FieldUsable = "FieldUsable";

		//---------------------------------
		//		ITEM BASED STRINGS
		//----------------------------------

		/// <summary>
		/// Merch item that turns a blank dialogue choice into a Continue choice
		/// </summary>
		public const string BarrysTeaPartyKeyMerch = "[Key Merch] Barry's Tea Party";

		// PATCH

		/// <summary>
		/// Identifies a Mod Effect as being capable of attaching to a particular patch slot group.
		/// </summary>
		public const string UpgradePatchSlotProperty = "UpgradePatchSlot";

		/// <summary>
		/// Ability patch that prevents battlers from altering party formation.
		/// </summary>
		public const string LockSwapping = "LockSwapping";

		// MODIFIER

		/// <summary>
		/// Identifies a Modifier as being capable of containing a Supercore multiplier.
		/// </summary>
		public const string DamageHealingValuePercent = "DamageHealingValuePercent";

		/// <summary>
		/// Identifies a Modifier as being capable of containing a Supercore flat number.
		/// </summary>
		public const string DamageHealingValueStatic = "DamageHealingValueStatic";

		/// <summary>
		/// Identifies a Modifier as being capable of containing an FMOD routing path.
		/// </summary>
		public const string MeasureAnimation = "MeasureAnimation";

		/// <summary>
		/// Identifies a Modifier as being capable of specifically targetting actionables
		/// that share a particular 'targeting style'.
		/// </summary>
		public const string StaveTargeting = "StaveTargeting";

		/// <summary>
		/// FAVORED FOR EXPANSION
		/// </summary>
		public const string ZeroStat = "ZeroStat";

		// STAVE

		/// <summary>
		/// Key Merch that acts as a remover when locked onto a BarModifier.
		/// </summary>
		public const string BarClearEffect = "[Bar Effect] Clear";

		/// <summary>
		/// Key Merch that acts as a remover when locked onto a MeasureModifier.
		/// </summary>
		public const string ClearEffect = "[Measure Effect] Clear";

		/// <summary>
		/// Key Merch that acts as a remover when locked onto a Modifier.
		/// </summary>
		public const string ClearModifier = "[Modifier] Clear";

		/// <summary>
		/// Used by Beat and Mod when serializing character and by Merch Sale items.
		/// </summary>
		public const string StavePortrait = "StavePortrait";

		/// <summary>
		/// Used by Battler When serializing character
		/// </summary>
		public const string CombatPortrait = "CombatPortrait";

		// EFFECT

		/// <summary>
		/// Identifies an Effect as being capable of the suppression of
		/// its lower sample range on selection via the LoadFromItem method.
		/// </summary>
		public const string EffectRangeMin = "EffectRangeMin";

		/// <summary>
		/// Identifies an Effect as being capable of the suppression of
		/// its upper sample range on selection via the LoadFromItem method.
		/// </summary>
		public const string EffectRangeMax = "EffectRangeMax";

		/// <summary>
		/// Identifies a Damage/Healing Effect as being capable of containing
		/// a Bar Effect override.
		/// </summary>
		public const string BarEffectSlot = "BarEffect";

		/// <summary>
		/// Identifies a Damage/Healing Effect as being capable of containing
		/// a Measure Effect override.
		/// </summary>
		public const string MeasureEffectSlot = "MeasureEffect";

		/// <summary>
		/// Identifies a Damage/Healing Effect as being capable of containing
		/// a Measure Effect Modifier override.
		/// </summary>
		public const string MeasureEffectModifierSlot = "MeasureEffectModifier";

		/// <summary>
		/// Identifies a Damage/Healing Effect as being capable of receiving
		/// an Effect Strip from MixPod.
		/// </summary>
		public const string MeasureEffectsStrip = "MeasureEffectsStrip";

		/// <summary>
		/// Identifies an Effect as being capable of containing
		/// a Staff Action.
		/// </summary>
		public const string StaveTargetingStyle = "StaveTargetingStyle";

		/// <summary>
		/// Identifies an Effect as being a Modifier Effect.
		/// </summary>
		public const string ModBehavior = "ModBehavior";

		/// <summary>
		/// Identifies an Effect as containing an effect polarity.
		/// </summary>
		public const string EffectPolarity = "EffectPolarity";

		/// <summary>
		/// Identifies an Effect as containing an polarity application object.
		/// </summary>
		public const string PolarityApplication = "PolarityApplication";

		/// <summary>
		/// FAVORED FOR EXPANSION
		/// 
		/// Identifies an Effect with a Measure Effect Slot as being overridable
		/// or not.
		/// </summary>
		public const string Overridable = "Overridable";

		/// <summary>
		/// Identifies a Paralyze Effect as being capable of containing
		/// a Measure Effect override.
		/// </summary>
		public const string ParalyzeEffectSlot = "ParalyzeEffectSlot";

		/// <summary>
		/// Identifies an Effect as flipping the enemy horizontally.
		/// </summary>
		public const string HorizontalFlipEnemy = "HorizontalFlipEnemy";

		/// <summary>
		/// Identifies an Effect as being capable of containing
		/// a Special action.
		/// </summary>
		public const string SpecialAction = "SpecialAction";

		/// <summary>
		/// Identifies an Effect as being an DamageHealing Inversion Effect.
		/// </summary>
		public const string InvertedEffect = "InvertedEffect";

		/// <summary>
		/// Identifies an Effect as being an MergedTogether Effect.
		/// </summary>
		public const string EmpoweredEffect = "EmpoweredEffect";

		/// <summary>
		/// Identifies an Effect as showing a Bar animation.
		/// </summary>
		public const string ShowBarEffectWindow = "ShowBarEffectWindow";

		/// <summary>
        /// Identifies an Effect as containing a Sample Family object.
        /// </summary>
		public const string EffectFamily = "EffectFamily";
		
		/// <summary>
        /// Identifies an Effect as containing a usage targeting object.
        /// </summary>
		public const string UsageTargeting = "UsageTargeting";

		/// <summary>
		/// Identifies an Effect as containing an internal effect animation name.
		/// </summary>
		public const string EffectAnimName = "EffectAnimName";

		/// <summary>
		/// Identifies an Effect as containing a character animation name.
		/// </summary>
		public const string CharAnimName = "CharAnimName";
		
		/// <summary>
		/// Identifies an Effect as using a formula and the averaging process stat design.
		/// </summary>
		public const string FormulaApplication = "FormulaApplication";

		/// <summary>
		/// Identifies an Effect as containing a Staff Action Slot object.
		/// </summary>
		public const string StaveActionSlot = "StaveActionSlot";

		/// <summary>
		/// Identifies an Effect as having the Damage Reduce Type object attached.
		/// </summary>
		public const string DamageType = "DamageType";

		/// <summary>
		/// Identifies an Effect as containing a custom Damage Type slot object.
		/// </summary>
		public const string DamageTypeSlot = "DamageTypeSlot";

		/// <summary>
		/// The Damage Type entry that stands for no damage type.
		/// </summary>
		public const string DamageTypeNone = "[Damage Type] None";

		/// <summary>
		/// Identifies an Effect as containing an ID for use with Beat Special Damage/Healing clones.
		/// </summary>
		public const string DamageHealing = "DamageHealing";

		/// <summary>
		/// Identifies an Effect as containing a dialogue node reference.
		/// </summary>
		public const string PostDialogueSlot = "PostDialogueSlot";

		// ACTION

		/// <summary>
		/// Identifies an Action as containing a formula.
		/// </summary>
		public const string Formula = "Formula";

		/// <summary>
		/// Identifies an Action as containing a chained custom action object.
		/// </summary>
		public const string ChainedAction = "ChainedAction";

		/// <summary>
		/// Identifies an Action as containing a glam amount property.
		/// This is a property that should only change for purposes of similar Actions
		/// built for different relationships within the glam wheel.
		/// </summary>
		public const string GlamAmount = "GlamAmount";

		/// <summary>
		/// Identifies an AttackAction as containing a number of hits property.
		/// </summary>
		public const string NumberOfHits = "NumberOfHits";

		/// <summary>
		/// Identifies an Action as being a revival action.
		/// </summary>
		public const string Revival = "Revival";

		/// <summary>
		/// Identifies an Action as being a vampiric style of healing.
		/// </summary>
		public const string LifeLeech = "LifeLeech";

		// NAMED ACTION

		/// <summary>
		/// Identifies a Named Action as containing an action type for use with levels.
		/// </summary>
		public const string ActionType = "ActionType";

		/// <summary>
		/// Identifies a Named Action as containing a NamePlate object.
		/// </summary>
		public const string NamePlate = "NamePlate";

		/// <summary>
		/// Identifies a Named Action as containing a NamePlate delay amount.
		/// </summary>
		public const string NamePlateDelay = "NamePlateDelay";

		/// <summary>
		/// Identifies a Named Action as containing an object used to determine
		/// the Class/Battler to change the character to alongside possibly an
		/// animation reference.
		/// </summary>
		public const string FormChange = "FormChange";

		/// <summary>
		/// Identifies a Named Action as containing an action to fire when the
		/// action breaks.
		/// </summary>
		public const string FailAction = "FailAction";

		/// <summary>
		/// Identifies a Named Action as containing the chance of the
		/// action breaking.
		/// </summary>
		public const string FailChance = "FailChance";

		/// <summary>
		/// Identifies a Named Action as containing an object that refers to
		/// a Battler that may be a valid target.
		/// </summary>
		public const string EligibleCharacter = "EligibleCharacter";

		/// <summary>
		/// Identifies a Named Action as containing an object that refers to
		/// an Action that shares it's processing with another Named Action.
		/// </summary>
		public const string Action = "Action";

		/// <summary>
		/// Identifies an Attack Action as containing an alteration to the
		/// HypeLimitAction's costs.
		/// </summary>
		public const string HypeCost = "HypeCost";

		/// <summary>
		/// Identifies an Attack Action as containing an alteration to the
		/// HypeLimitAction's reduce costs.
		/// </summary>
		public const string HypeReducedCost = "HypeReducedCost";

		// MOD

		/// <summary>
		/// Identifies a Mod Effect as containing a Mod Class object type.
		/// 
		/// FAVORED FOR EXPANSION
		/// </summary>
		public const string ModClass = "ModClass";

		/// <summary>
		/// Used by Mod when serializing color and by Merch Sale items.
		/// </summary>
		public const string ClassColor = "ClassColor";

		/// <summary>
		/// Used by Mod when serializing class and by Merch Sale items.
		/// </summary>
		public const string ClassLogo = "ClassLogo";

		/// <summary>
		/// Property for PubActorClass that holds the Beat Slot ItemType
		/// </summary>
		public const string ItemType = "ItemType";

		/// <summary>
		/// Property for PubActorClass that holds the Beat Slot ItemType
		/// </summary>
		public const string ItemTypeSlot = "ItemTypeSlot";

		/// <summary>
		/// Property for PubActorClass that holds the Beat Slot son.
		/// </summary>
		public const string SpecialEffect = "SpecialEffect";

		/// <summary>
		/// ClassMod that has an Oscillating+ beat encoded that clicks with the PubActor.
		/// </summary>
		public const string UltimateMod = "UltimateMod";

		/// <summary>
		/// Property for MonClass that holds the Signature Flag.
		/// </summary>
		public const string SignatureBool = "SignatureBool";

		/// <summary>
		/// Property for MonClass that holds the unique use rule description.
		/// </summary>
		public const string SigFlavorText = "SigFlavorText";

		// MON BEAT

		/// <summary>
		/// Used for Beat objects.
		/// </summary>
		public const string BeatFMOD = "BeatFMOD";

		// MON CLASS

		/// <summary>
		/// Property for MonClass that holds the Beat Slot enemy.
		/// </summary>
		public const string EnemySlot = "EnemySlot";

		/// <summary>
		/// Property for MonClass that holds the Upgraded Beat Slot enemy.
		/// </summary>
		public const string UpgradedBeat = "UpgradedBeat";

		/// <summary>
		/// Sample Beat that shares their upgrade with a series of enemies.
		/// </summary>
		public const string LegendaryBeat = "LegendaryBeat";

		/// <summary>
		/// Property for MonClass that holds the Behaviour Routine.
		/// </summary>
		public const string AIRoutine = "AIRoutine";

		/// <summary>
		/// Property for MonClass that holds the Exp awarded upon victory.
		/// </summary>
		public const string ExpReward = "ExpReward";

		/// <summary>
		/// Property for MonClass that holds the gold awarded upon victory.
		/// </summary>
		public const string GoldReward = "GoldReward";

		/// <summary>
		/// Property for MonClass that holds the chance of dropping Beats.
		/// </summary>
		public const string BeatDropChance = "BeatDropChance";

		/// <summary>
		/// Property for MonClass that holds the Beat Slot id reference.
		/// </summary>
		public const string BeatSlot = "BeatSlot";

		/// <summary>
		/// Property for MonClass that holds the Victory check flag.
		/// </summary>
		public const string CheckVictory = "CheckVictory";

		/// <summary>
		/// Property for MonClass that holds the victory level. 
		/// </summary>
		public const string Level = "Level";

		/// <summary>
		/// Property for MonClass that holds a flag for actors to
		/// precalculate their exp reward values.
		/// </summary>
		public const string FullExpOverride = "FullExpOverride";

		/// <summary>
		/// Property for MonClass that holds a flag for actors to
		/// Weak Guard after death.
		/// </summary>
		public const string WeakGuardOverride = "WeakGuardOverride";

		// MPOB ITEMS

		/// <summary>
		/// The dialogue for Escape coming from the Turn Menu.
		/// </summary>
		public const string EscapeMenuItemName = "[Turn Menu] Escape Button";

		/// <summary>
		/// The dialogue to send the player to the merch menu.
		/// </summary>
		public const string MerchMenuItemName = "[Turn Menu] Merch Menu Button";

		/// <summary>
		/// The dialogue to send the player to the performance menu.
		/// </summary>
		public const string PerformanceItemName = "[Turn Menu] Performance Button";

		/// <summary>
		/// The dialogue to send the player back to the main menu.
		/// </summary>
		public const string BackItemName = "[Turn Menu] Back Button";

		// UI BUTTON

		/// <summary>
		/// Property that denotes which animation parameter a UI element's
		/// animator equivalent is set to react to.
		/// </summary>
		public const string AnimBoolParameter = "AnimBoolParameter";

		/// <summary>
		/// Property that denotes which FMOD sound UI element should use when firing a
		/// mouse-up click.
		/// </summary>
		public const string OnClickSound = "OnClickSound";

		// GIGS

		/// <summary>
		/// Property name for getting the Special Gig a particular Actor's path is tied to.
		/// ALSO a property name for tracking the state of the player's main gig.
		/// </summary>
		public const string MainGig = "Main Gig";

		// GIG

		/// <summary>
		/// Property name for getting the current index based on the active Main Gig state.
		/// </summary>
		public const string MainDescriptionStates = "MainDescriptionStates";

		/// <summary>
		/// Variable name in Articy for dictating the current state of the overall game
		/// as designed by the Main Gig feature request.
		/// </summary>
		public const string MainGigStateVariable = "Common.MainGigState";

		/// <summary>
		/// Property name for getting the current index based on the active Gig state.
		/// 
		/// FAVORED FOR EXPANSION
		/// </summary>
		public const string DescriptionStates = "DescriptionStates";

		/// <summary>
		/// Property name for getting the variable set action, done on Gig activation.
		/// </summary>
		public const string VariableSet = "VariableSet";
		
		/// <summary>
		/// Property name for getting the state of a Gig in the UI.
		/// </summary>
		public const string SideGigState = "State";
		
		/// <summary>
		/// Property name for getting the status of a Gig in the UI.
		/// </summary>
		public const string SideGigStatus = "Status";
		
		/// <summary>
		/// Property name for getting the reward to send to inventory on SalesDisplay animation Completion.
		/// </summary>
		public const string RewardsStrip = "RewardsStrip";
		
		/// <summary>
		/// Property name for getting the area a Gig belongs to.
		/// </summary>
		public const string AreaSlot = "AreaSlot";
		
		/// <summary>
		/// Property name for acting as a loading mechanism for a GigSet.
		/// </summary>
		public const string GigSetGroup = "GigSet.";

		// SIDE GIG ITEM

		/// <summary>
		/// Property name for getting the GigSet index.
		/// </summary>
		public const string GigSet = "GigSet";

		// SHOP DATA ITEM

		/// <summary>
		/// Property name for getting the display strip for a shop.
		/// </summary>
		public const string SaleItems = "SaleItems";

		/// <summary>
		/// Property name for getting the shopping dialogue that a shop uses.
		/// </summary>
		public const string ShopDialogue = "ShopDialogue";

		// SHOP ITEMS

		/// <summary>
		/// Store items that needs to be cloned rather than readded to screw up the transaction.
		/// </summary>
		public const string BoosterShopItemName = "[Shop] MODPOD666-X";
		
		// TREASURE ITEM

		/// <summary>
		/// Property name for getting the reward to send to to inventory on CoinHit animation Completion.
		/// FAVORED FOR EXPANSION
		/// </summary>
		public const string TreasureSlot = "TreasureSlot";

		/// <summary>
		/// Property name for getting the reward to send to to inventory on CoinHit animation Completion.
		/// </summary>
		public const string TreasureMoney = "TreasureMoney";

		// GOLD

		/// <summary>
		/// Property for reporting the name of the object effected by PlusGold and MinusGold effects.
		/// </summary>
		public const string DisplayNameGameString = "DisplayNameGameString";

		/// <summary>
		/// Property for reporting gold status on the Hud.
		/// </summary>
		public const string TutorialTextGameString = "TutorialTextGameString";

		// ENCOUNTER VARIABLES

		/// <summary>
		/// Variable name for altering combat music player used against the Origin combat special FMOD event.
		/// </summary>
		public const string EncounterMusicPlayerVar  = "Encounter.MusicPlayer";

		/// <summary>
		/// Variable name for altering encounter music used against the Variable FMOD Event.
		/// </summary>
		public const string EncounterMusicTrackVar = "Encounter.MusicTrack";

		/// <summary>
		/// Variable name for altering victory music at the end of encounter. Will only queue when an encoding is
		/// at a victory point.
		/// </summary>
		public const string EncounterVictoryTrackVar  = "Encounter.MusicVictory";

		/// <summary>
		/// Variable name used to send a sfx for the first perverted/inverted Mod that activates in combat.
		/// </summary>
		public const string EncounterSfxVar = "Encounter.Sfx";

		/// <summary>
		/// Variable flag for disabling combat busying state when care needs to be taken to properly queue commands
		/// while theme music is active.
		/// </summary>
		public const string EncounterBypassMusicVar  = "Encounter.BypassMusicPause";

		/// <summary>
		/// Variable that holds the skip state of the cutscene menu.
		/// </summary>
		public const string SkippingCutsceneVariable  = "Common.SkippingCutscene";

		/// <summary>
		/// Property name for getting the name of the Articy warp connector node or Unity GameObject that should be warped to.
		/// </summary>
		public const string SkipWarpObject  = "SkipWarpObject";

		/// <summary>
		/// Property name for getting the name of the Articy warp type that should be warped to.
		/// </summary>
		public const string SkipType  = "SkipType";

		/// <summary>
		/// Variable that holds the name of the Articy warp connector node to jump to.
		/// </summary>
		public const string WarpDestinationMap  = "Common.WarpDestinationMap";

		/// <summary>
		/// Variable that holds the name of the Unity GameObject that should be warped to.
		/// </summary>
		public const string WarpDestinationObject  = "Common.WarpDestinationObject";

		/// <summary>
		/// Variable that holds the name of the world area that the jump point should take place within.
		///
		/// FAVORED FOR EXPANSION
		/// </summary>
		public const string WarpDestinationArea  = "WarpDestinationArea";

		/// <summary>
		/// Variable that activates additional operations when changing an avatar's facing at the load point.
		/// </summary>
		public const string WarpChangeFacing  = "Common.WarpChangeFacing";

		/// <summary>
		/// Variable that holds the TownFacing direction to set.
		/// </summary>
		public const string WarpFacing  = "Common.WarpFacing";

		/// <summary>
		/// Variable that determines if a location will serve as a destination to an indoor location.
		/// </summary>
		public const string WarpIndoors  = "Common.WarpIndoors";

		/// <summary>
		/// Variable that holds the object's name result that an indoor load point is referencing.
		/// </summary>
		public const string WarpIndoorObject  = "Common.WarpIndoorObject";

		/// <summary>
		/// Variable that holds the room object's name that an indoor load point is referencing.
		/// </summary>
		public const string WarpIndoorRoomObject  = "Common.WarpIndoorRoomObject";

		/// <summary>
		/// Variable that holds the layer to set at the end of the warp process.
		/// </summary>
		public const string  WarpDestinationLayer = "Common.WarpDestinationLayer";

		/// <summary>
		/// Variable that holds the sorting layer to set at the end of the warp process.
		/// </summary>
		public const string  WarpDestinationSortLayer = "Common.WarpDestinationSortLayer";

		/// <summary>
		/// Variable that holds whether the screen fades out when warping.
		/// </summary>
		public const string WarpFadeOut  = "Common.WarpFadeOut";

		/// <summary>
		/// Variable that holds whether we autosave after warping.
		/// </summary>
		public const string WarpAutosave  = "Common.WarpAutosave";

		/// <summary>
		/// Variable that holds the last warp destination.
		/// </summary>
		public const string LastWarpDestination = "Common.LastWarpDestination";

		// WORLD MAP UI
		public const string CurrentAreaVariable  = "Common.CurrentArea";
		/// <summary>
		/// Map and area variables use the "Common." variable group. AreaEntityPrefix includes the
		/// trailing space, so a name is built as the prefix followed directly by the area name.
		/// </summary>
		public const string CurrentMapVariable  = "Common.CurrentMap";
		public const string AreaEntityPrefix  = "[Area] ";

		// TOWN AREA
		public const string ActorMappings = "ActorMappings";

		// MOD
		public const string FastTravelName = "FastTravelName";
		
		// ORDERING
		// Modlets
		public const string Orderings = "Orderings";
		/// <summary>
		/// One ordering property per party member. These names parallel
		/// Consts.Core.PartyCharacterIndex, so a new character needs both.
		/// </summary>
		public const string FayeModOrdering = "FayeModOrdering";
		public const string IanModOrdering = "IanModOrdering";
		public const string BriffModOrdering = "BriffModOrdering";

		// Tickets
		// Note: Patch ordering imports party-wide Patches only.
		public const string PatchOrdering =  "PatchOrdering";
		/// <summary>
		/// Each ordering key names a database property. Renaming one here without renaming it in
		/// the database breaks the lookup.
		/// </summary>
		public const string BeatOrdering =  "BeatOrdering";
		public const string BaseBeatOrdering =  "BaseBeatOrdering";
		public const string MerchOrdering = "MerchOrdering";
		public const string GigOrdering = "GigOrdering";
		public const string HotTipsOrdering = "HotTipsOrdering";
		public const string KeyItemOrdering = "KeyItemOrdering";

		// MERCH MENU
		public const string RandomMeasureEffectPool = "RandomMeasureEffectPool";

		// PERFORMANCE MENU
		public const string PerformanceUnlockedVariable = "Common.PerformanceUnlockedState";
		/// <summary>
		/// These are generic property names read from performance items, so the same strings may be
		/// used by other item types.
		/// </summary>
		public const string Length = "Length";
		public const string PerfBGPrefab = "PerfBGPrefab";
		
		// ITEM PROPERTIES
		public const string PerformanceClassActionLawsuit  = "PerformanceClassActionLawsuit";
		/// <summary>
		/// Properties looked up on performance items.
		/// </summary>
		public const string PerformanceAction  = "PerformanceAction";
		public const string PerformanceDescription  = "PerformanceDescription";
		public const string PerformancePrefix  = "PerformancePrefix";
		public const string EncoreAction = "EncoreAction";

		// ITEMS
		public const string ClearProperty = "Clear";
		/// <summary>
		/// These are mod behaviour property names, read as strings. Several constant names differ
		/// from their values: KurticalProperty maps to "Kurt", and the two Droperty names map to
		/// "MoreBeatDrop" and "EvenMoreBeatDrop".
		/// </summary>
		public const string EscapeProperty = "Escape";
		public const string HarmonyAProperty = "HarmonyA";
		public const string HarmonyA2Property = "HarmonyA2";
		public const string HarmonyBProperty = "HarmonyB";
		public const string HarmonyB2Property = "HarmonyB2";
		public const string HarmonyCProperty = "HarmonyC";
		public const string HarmonyC2Property = "HarmonyC2";
		public const string HarmonyDProperty = "HarmonyD";
		public const string ParalyzeProperty = "Paralyze";
		public const string FreebeesProperty = "Freebees";
		public const string HasteBoostProperty = "HasteBoost";
		public const string KurticalProperty = "Kurt";
		public const string DamageDealtPerNeg = "DamageDealtPerNeg";
		public const string DamageDealtPerNeutral = "DamageDealtPerNeutral";
		public const string DamageTakenPerPos = "DamageTakenPerPos";
		public const string MoreMoneyProperty = "MoreMoney";
		public const string MoreEXPProperty = "MoreEXP";
		public const string MoreBeatDroperty = "MoreBeatDrop";
		public const string EvenMoreBeatDroperty = "EvenMoreBeatDrop";
		public const string BeatBarryProperty = "BeatBarry";
		public const string MixProperty = "Mix";
		public const string MixThreeProperty = "MixThree";
		public const string MixPartyProperty = "MixParty";
		public const string BombProperty = "Bomb";
		public const string RandomMeasureProperty = "RandomMeasure";
		public const string RandomPositiveMeasureProperty = "RandomPositiveMeasure";
		public const string RandomNegativeMeasureProperty = "RandomNegativeMeasure";
		public const string PatchLeechProperty = "PatchLeech";
		public const string BeatCounterProperty = "BeatCounter";
		public const string LuminousKidProperty = "LuminousKid";
		public const string SavantProperty = "Savant";
		public const string ActiveHypeRegenProperty = "ActiveHypeRegen";
		public const string PurpleLightningProperty = "PurpleLightning";
		public const string HypeHealProperty = "HypeHeal";
		public const string MoreGlamProperty = "MoreGlam";
		public const string BassquakeProperty = "Bassquake";
		public const string BreakSpeedCapProperty = "BreakSpeedCap";
		public const string PetSlot = "PetSlot";

		/// <summary>
		/// Special Modlet behavior that alters a Beat based on the Upgrade level
		/// of a pet belonging to the corresponding Battler of that Modlet.
		/// </summary>
		public const string PetUpgradeProperty = "PetUpgrade";
		
		/// <summary>
		/// RETURNING DIALOGUE CHOICE PROPERTY
		/// </summary>
		public const string UpgradedForm = "UpgradedForm";

		// HOT TIPS
		public const string HotTipsGroup = "HotTips.";

		/// <summary>
		/// Variable representing the HotTip state. 
		/// </summary>
		public const string HotTipVariable = "HotTipVariable";

		// VIDEO CONTROLLER
		public const string VideoFileName = "VideoFileName";
	}
}
