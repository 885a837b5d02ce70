namespace Consts
{
	using PixelCrushers.DialogueSystem;

	/// <summary>
	/// Wrapper objects for engine properties, such as dimensions for arrays.
	/// </summary>
	public class Core
	{
		/// <summary>
		/// Size of mods array in save data.
		/// </summary>
		public const int NumModSlots = 4;

		/// <summary>
		/// Party character indices.
		/// </summary>
		public enum PartyCharacterIndex
		{
			/// <summary>
			/// Order defines the integer index. Faye is 0, Ian is 1 and Briff is 2. Reordering
			/// shifts every index saved or used by number.
			/// </summary>
			Faye,
			Ian,
			Briff
		}

		/// <summary>
		/// Four values, in line with NumModSlots = 4. Beat is 0, Class is 1, Aux1 is 2 and Aux2 is
		/// 3. Adding a slot means changing both.
		/// </summary>
		public enum ModSlots
		{
			Beat,
			Class,
			Aux1,
			Aux2
		}

		/// <summary>
		/// The resource name for the stats CSV, given without an extension.
		/// </summary>
		public const string StatsCSVFile = "stats";

		/// <summary>
		/// The name of the moneysymbol game string.
		/// </summary>
		public const string MoneySymbol = "$";

		/// <summary>
		/// The name of the percentsymbol game string
		/// </summary>
		public const string PercentSymbol = "%";

		/// <summary>
		/// The name of the sampler class.
		/// </summary>
		public const string SamplerClassName = "Sampler";

		/// <summary>
		/// The name of the core meta objects scene.
		/// </summary>
		public const string CoreObjects = "CoreObjects";
	}
}
