namespace Consts
{
    /// <summary>
    /// These must match scene names in the build settings exactly. Global presumably stays loaded
    /// alongside the others, although the shown code does not prove this.
    /// </summary>
    public class Scene
    {
		/// <summary>
		/// Wrapper for the global scene.
		/// </summary>
		public const string Global = "Global";

		/// <summary>
		/// Wrapper for the field scene.
		/// </summary>
		public const string Field = "Field";

		/// <summary>
		/// Wrapper for the combat scene.
		/// </summary>
		public const string Combat = "Combat";

		/// <summary>
		/// Wrapper for the menu scene.
		/// </summary>
		public const string TitleScreen = "TitleScreen";
    }
}
