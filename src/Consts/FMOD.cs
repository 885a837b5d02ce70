namespace Consts
{
	/// <summary>
	/// Wrapper class for less error-prone agnostic handling of FMOD markers.
	/// </summary>
    public class FMOD
    {
		/// <summary>
		/// Parameter names must match the FMOD project exactly. Articy.VoicePitch is a separate
		/// database property with the same text.
		/// </summary>
		public const string VoicePitch = "VoicePitch";
		public const string MusicVolume = "MusicVolume";

		// FMOD Parameters for the Audio Settings yml file.
		public const string MusicVolumeSlider = "MusicVolumeSlider";
		/// <summary>
		/// Parameters read from the audio settings file.
		/// </summary>
		public const string SFXVolumeSlider = "SFXVolumeSlider";
		public const string VoiceVolumeSlider = "VoiceVolumeSlider";
		public const string ConfirmUI = "ConfirmUI";
		public const string ErrorUI = "ErrorUI";
		/// <summary>
		/// Shares its text with AnimatorParams.BackButton, but this one names an FMOD parameter.
		/// </summary>
		public const string BackButton = "BackButton";
		public const string TapeUI = "TapeUI";
		public const string TapeDeck = "TapeDeck";

		// busses
		public const string MusicBusName = "bus:/Music";
		/// <summary>
		/// Bus paths need the "bus:/" prefix so that FMOD can resolve them.
		/// </summary>
		public const string SFXBusName = "bus:/SFX";
		public const string VoiceBusName = "bus:/Voice";
	}
}
