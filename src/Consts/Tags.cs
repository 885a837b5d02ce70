/*
 * String constants kept in one place so code can refer to each name through a field instead of a
 * repeated literal.
 */
namespace Consts
{
	/// <summary>
	/// Holds seventeen constants, and each one's value is spelled exactly like its field name, so a
	/// renamed value breaks that match.
	/// </summary>
	public class Tags
	{
		public const string MainCamera = "MainCamera";
		public const string Player = "Player";
		public const string PlayerEnemyBounding = "PlayerEnemyBounding";
		public const string PlayerIndoorCollision = "PlayerIndoorCollision";
		public const string MapRoot = "MapRoot";
		public const string CombatEnemy = "CombatEnemy";
		public const string CombatMain = "CombatMain";
		public const string FieldMain = "FieldMain";
		public const string GlobalMain = "GlobalMain";
		public const string PlayerOverlay = "PlayerOverlay";
		public const string EnemyEncounter = "EnemyEncounter";
		public const string DialoguePanel = "DialoguePanel";
		public const string Black = "Black";
		public const string NPC = "NPC";
		public const string TroopBGParent = "TroopBGParent";
		public const string Shockwave = "Shockwave";
		public const string Encore = "Encore";
	}
}
