namespace Consts
{
	using UnityEngine;

    /// <summary>
    /// Durations here are in seconds.
    /// </summary>
    public class Combat
    {
		/// <summary>
		/// " / " and "/" are used to join a current value and its maximum in the UI, for example
		/// "40 / 100". Pick the one that fits the layout.
		/// </summary>
		public const string MaxDelimiter = " / ";
		public const string MaxDelimiterNoSpaces = "/";

		/// <summary>
		/// The effect animation name used for key effects.
		/// </summary>
		public const string KeyEffectAnimName = "Key";

		/// <summary>
		/// An intentional wait time. This is used as a cushion before allowing
		/// the Stave System to start a new Dialogue sequence. This allows for
		/// the previous dialogue to finish and to prevent crashes.
		/// </summary>
		public const float PreDialogueWaitTime = 0.2f;

		/// <summary>
		/// An intentional wait time. This is used as a cushion in-between
		/// each component action of an action sequence. 
		/// </summary>
		public const float PostActionWaitTime = 0.25f;

		/// <summary>
		/// An intentional wait time. This is used as a cushion during the action sequence for the
		/// Stave System to idle before finishing a glam wheel operation and triggering Supercore.
		/// </summary>
		public const float PostStaveActionWaitTime = 0.25f;

		/// <summary>
		/// An intentional wait time. This is used as a cushion during the Stave System death report.
		/// This prevents a victory screen from spawning too early against battlers that lock combat on death.
		/// </summary>
		public const float PostDeathWaitTime = 0.5f;

		/// <summary>
		/// An intentional wait time. This is used as a cushion between most state changes
		/// when combat is locked. This includes adding battlers and modifying gauges.
		/// </summary>
		public const float PostPlayerTurnWaitTime = 0.1f;

		/// <summary>
		/// An intentional wait time. This is used as a cushion between turns
		/// when combat is locked. This includes pre-auto actions.
		/// </summary>
		public const float PostLockWaitTime = 1.75f;

		/// <summary>
		/// A time step, used for tick sweep animations to modify
		/// how fast the encoder ticks.
		/// </summary>
		public const float MeasureTickDivisor = 30.0f;

		/// <summary>
		/// Maximum incoming effect duration
		/// </summary>
		public const float MaxTickValue = 99.0f;

		/// <summary>
		/// The combat intro state.
		/// </summary>
		public const string PerformanceIntroDialogueName = "Combat/Player Performance Intro";

		/// <summary>
		/// The number of possible selections the player can make against the collection of enemy
		/// characters. This determines the maximum size of the TargetingList.
		/// </summary>
		public const int MaxTargeting = 10;
    }
}
