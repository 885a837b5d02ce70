/*
 * Pairs each of eight categories with a stat key, an achievement key and an integer total. Each
 * key string equals its identifier, and each category appears once per group, so adding one needs
 * an entry in all three.
 */
namespace Consts
{
	public class Gamestore
	{
		// GamestoreStat Data Parameters
		public const string STAT_DOORS = "STAT_DOORS";
		public const string STAT_GIGS = "STAT_GIGS";
		public const string STAT_BEATS_COLLECTED = "STAT_BEATS_COLLECTED";
		public const string STAT_BEATS_UPGRADED = "STAT_BEATS_UPGRADED";
		public const string STAT_MODS = "STAT_MODS";
		public const string STAT_PATCHES = "STAT_PATCHES";
		public const string STAT_MERCH = "STAT_MERCH";
		public const string STAT_STOCK = "STAT_STOCK";

		// Gamestore Integration Parameters
		public const string ACH_DOORS = "ACH_DOORS";
		public const string ACH_GIGS = "ACH_GIGS";
		public const string ACH_BEATS_COLLECTED = "ACH_BEATS_COLLECTED";
		public const string ACH_BEATS_UPGRADED = "ACH_BEATS_UPGRADED";
		public const string ACH_MODS = "ACH_MODS";
		public const string ACH_PATCHES = "ACH_PATCHES";
		public const string ACH_MERCH = "ACH_MERCH";
		public const string ACH_STOCK = "ACH_STOCK";

		// Archive Data Parameters
		public const int TOTAL_GIGS = 20;
		public const int TOTAL_BEATS_COLLECTED = 36;
		public const int TOTAL_BEATS_UPGRADED = 30;
		public const int TOTAL_MODS = 76;
		public const int TOTAL_PATCHES = 30;
		public const int TOTAL_MERCH = 19;
		public const int TOTAL_STOCK = 25;
		/// <summary>
		/// TOTAL_DOORS sits last here while STAT_DOORS and ACH_DOORS lead their groups; the groups
		/// are matched by name, not by position.
		/// </summary>
		public const int TOTAL_DOORS = 81;
	}
}
