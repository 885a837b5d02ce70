/*
 * Holds one Unity layer name and several sorting layer names, each of which must match the
 * project's settings exactly.
 */
namespace Consts
{
    public class Layers
    {
        // Standard Unity layers
        public const string Default = "Default";

        // Sorting layers
        public const string Indoor = "Indoor";
		public const string Dummy = "Dummy";
		public const string Objects = "Objects";
		public const string IndoorObjects = "IndoorObjects";
		public const string ExteriorBlack  = "ExteriorBlack";
		public const string IndoorBackground = "IndoorBackground";
		public const string IndoorHighBackground  = "IndoorHighBackground";
		public const string IndoorHighObjects  = "IndoorHighObjects";
		public const string IndoorBlack0 = "IndoorBlack0";
		public const string IndoorBlack1 = "IndoorBlack1";
		/// <summary>
		/// Sorting layer draw order comes from the project settings, not from the order of this
		/// list.
		/// </summary>
		public const string OverlayScreen = "OverlayScreen";
	}
}
