namespace Consts
{
	/// <summary>
	/// Timing values are in seconds. The message strings are compared by exact text.
	/// </summary>
	public class Field
	{
		// Fade directive for world map indoor connectors.
		public const float IndoorFadeTime = 0.125f;

		/// <summary>
		/// Message names must match exactly between sender and receiver.
		/// </summary>
		public const string ExitShopMessage = "ExitShop";

		public const string ExitTreasureMessage = "ExitTreasure";

		public const string MapDoneLoadingMessage = "MapDoneLoading";

		/// <summary>
		/// These area names must match the area names used by the world map and the database.
		/// </summary>
		public const string BusAreaName = "TheBus";

		public const string DreamAreaName = "Dream";
		
		/// <summary>
		/// The trailing dot makes this a variable group prefix. Per-enemy variables are formed as
		/// the prefix followed directly by the enemy's name.
		/// </summary>
		public const string FieldEnemyVariableGroup = "FieldEnemy.";

		// The number of level lower than an enemy a player can be and still provoke aggro.
		public const int FieldEnemyAggroLevelDifference = 2;

		/// <summary>
		/// The name used to look up the player sprite object.
		/// </summary>
		public const string PlayerSprite = "PlayerSprite";
	}
}
