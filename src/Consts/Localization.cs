namespace Consts
{
    /// <summary>
    /// The first four entries are table names. The rest are entry keys, looked up within one of
    /// those tables.
    /// </summary>
    public class Localization
    {
		/// <summary>
		/// Wrapper for the core localization table.
		/// </summary>
		public const string Core = "CoreStrings";

		/// <summary>
		/// Wrapper for the miscellaneous localization table.
		/// </summary>
		public const string Misc = "MiscStrings";

		/// <summary>
		/// Wrapper for the treasure localization table.
		/// </summary>
		public const string Treasure = "TreasureStrings";

		/// <summary>
		/// Wrapper for the main menu localization table.
		/// </summary>
		public const string MainMenu = "MainMenuStrings";

		/// <summary>
		/// Hype game string.
		/// </summary>
		public const string Hype = "Hype";

		/// <summary>
		/// Merch game string.
		/// </summary>
		public const string Merch = "Merch";

		/// <summary>
		/// Stock game string.
		/// </summary>
		public const string Stock = "Stock";

		/// <summary>
		/// Glam game string.
		/// </summary>
		public const string Glam = "Glam";

		/// <summary>
		/// Maximum value separator string.
		/// </summary>
		public const string Separator = "Separator";

		/// <summary>
		/// Maximum value level string.
		/// </summary>
		public const string MaxLevel = "MaxLevel";

		/// <summary>
		/// All enemies game string.
		/// </summary>
		public const string AllEnemies = "AllEnemies";

		/// <summary>
		/// Party game string.
		/// </summary>
		public const string Party = "Party";

		/// <summary>
		/// Mod game string.
		/// </summary>
		public const string Mod = "Mod";

		/// <summary>
		/// Beat game string.
		/// </summary>
		public const string Beat = "Beat";

		/// <summary>
		/// Bops game string.
		/// </summary>
		public const string Bops = "Bops";

		/// <summary>
		/// Reward dialogue rate string key.
		/// </summary>
		public const string MoneyEffectText = "MoneyEffectText";

		/// <summary>
		/// Reward item activation string key.
		/// </summary>
		public const string MoneyItemName = "MoneyItemName";

		/// <summary>
		/// Reward dialogue activation string key.
		/// </summary>
		public const string MoneyTutorial = "MoneyTutorial";

		/// <summary>
		/// Generic undicovered title string.
		/// </summary>
		public const string UndiscoveredTitle = "UndiscoveredTitle";
    }
}
