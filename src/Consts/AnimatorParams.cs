/*
 * Collects the Animator parameter names the game uses as fixed strings, so callers share one
 * spelling instead of repeating literals. Each value is identical to its identifier and must
 * match, exactly and case for case, a parameter defined in the Animator Controller it is used
 * with. Because these are const, each value is copied into every referencing method at compile
 * time, so an edit takes effect only after those callers are rebuilt.
 */
namespace Consts
{
	/// <summary>
	/// Wrapper class for Animator parameters
	/// </summary>
    public class AnimatorParams
    {
		/// <summary>
		/// Because the string equals the identifier, renaming the identifier with an IDE refactor
		/// leaves the string unchanged; the quoted value, not the field name, is what has to match
		/// the controller.
		/// </summary>
		public const string Loop = "Loop";
		public const string Outro = "Outro";
		public const string Complete = "Complete";
		public const string Purchasable = "Purchasable";
		public const string NonPurchasable = "NonPurchasable";
		public const string DisplayMod = "DisplayMod";
		public const string DisplayPatch = "DisplayPatch";
		public const string DisplayMerch = "DisplayMerch";
		public const string DisplayStock = "DisplayStock";
		/// <summary>
		/// Articy.ClearProperty holds the same text but is a separate constant, so changing this
		/// value does not change that one.
		/// </summary>
		public const string Clear = "Clear";
		public const string Death = "Death";
		public const string Play = "Play";
		public const string BattleIdle = "BattleIdle";
		public const string Side = "Side";
		public const string Show = "Show";
		public const string Hide = "Hide";
		public const string AggroPause = "AggroPause";
		public const string ReactivePause = "ReactivePause";
		public const string ReactiveMovement = "ReactiveMovement";
		public const string Vanish = "Vanish";
		public const string Appear = "Appear";
		public const string GearMenu = "GearMenu";
		public const string Idle = "Idle";
		public const string Life = "Life";
		public const string Error = "Error";
		public const string Benched = "Benched";
		public const string CriticalHealth = "CriticalHealth";
		public const string Paralyzed = "Paralyzed";
		public const string Performance = "Performance";
		public const string Alt = "Alt";
		public const string Hidden = "Hidden";
		public const string Active = "Active";
		public const string Inactive = "Inactive";
		public const string ActionBarFull = "ActionBarFull";
		public const string Victory = "Victory";
		public const string IsFull = "IsFull";
		public const string Moving = "Moving";
		public const string MerchMenu = "MerchMenu";
		public const string Selected = "Selected";
		public const string SoldOut = "SoldOut";
		public const string Changed = "Changed";
		public const string CallForHelp = "CallForHelp";
		public const string Unlocked = "Unlocked";
		public const string Shockwave = "Shockwave";
		public const string MixMenu = "MixMenu";
		public const string Dead = "Dead";
		public const string Enter = "Enter";
		public const string Targeting = "Targeting";
		public const string SkillSelect = "SkillSelect";
		public const string MerchRoot = "MerchRoot";
		public const string Restart = "Restart";
		public const string ExitIdle = "ExitIdle";
		public const string Exit = "Exit";
		public const string Run = "Run";
		public const string Done = "Done";
		/// <summary>
		/// FMOD.BackButton has the same text but belongs to a separate class, so each can change
		/// without the other.
		/// </summary>
		public const string BackButton = "BackButton";
		public const string Swap = "Swap";
		public const string Waiting = "Waiting";
		public const string Queueing = "Queueing";
		public const string Damaged = "Damaged";
		public const string Aggro = "Aggro";
		public const string Continue = "Continue";
		public const string Pause = "Pause";
		public const string ReturnDone = "ReturnDone";
		public const string MainMenuButton = "MainMenuButton";
		public const string MerchButton = "MerchButton";
		public const string ChooseCharacter = "ChooseCharacter";
		public const string ChooseGear = "ChooseGear";
		public const string Locked = "Locked";
		public const string ShopEnter = "ShopEnter";
		public const string ConfirmPurchase = "ConfirmPurchase";
		public const string PurchasedItem = "PurchasedItem";
		public const string OutsideChaseRadius = "OutsideChaseRadius";
		public const string Equip = "Equip";
		public const string Delete = "Delete";
		public const string Config = "Config";
		public const string MixAnother = "MixAnother";
		/// <summary>
		/// This text differs from Articy.BarrysTeaPartyKeyMerch, which carries a bracketed prefix
		/// and an apostrophe, so the two are not interchangeable.
		/// </summary>
		public const string BarrysTeaParty = "BarrysTeaParty";
		public const string Rebinding = "Rebinding";
		public const string BumperVisibility = "BumperVisibility";
		public const string CurrentTargeting = "CurrentTargeting";
		public const string HPStatus = "HPStatus";
		public const string MixIndex = "MixIndex";
		public const string BombCount = "BombCount";
		public const string ReturnPauseTime = "ReturnPauseTime";
		public const string AggroPauseTime = "AggroPauseTime";
		/// <summary>
		/// The Min and Max names differ only by suffix, so a typo that swaps them would still
		/// compile and silently address the other parameter.
		/// </summary>
		public const string IdlePauseTimeMin = "IdlePauseTimeMin";
		public const string IdlePauseTimeMax = "IdlePauseTimeMax";
		public const string IdleOffset = "IdleOffset";
		public const string BeatFind = "BeatFind";
		/// <summary>
		/// Field order carries no meaning for const members, so new names can be added anywhere in
		/// the class.
		/// </summary>
		public const string InkDrop = "InkDrop";
	}
} 
