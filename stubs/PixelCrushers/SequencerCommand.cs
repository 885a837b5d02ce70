// Stand-in for the Dialogue System's sequencer command base (PixelCrushers.DialogueSystem.SequencerCommands.
// SequencerCommand) and its built-in Fade command. The base declares no Awake/Start/Update/OnDestroy: the game's
// commands declare their own.
using System.Globalization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	public abstract class SequencerCommand : MonoBehaviour
	{
		protected Transform speaker;
		protected Transform listener;
		protected string[] parameters;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// Parameters, speaker and listener are taken from static fields on Sequencer while the
		/// component is being constructed; the Dialogue System's base class gets them through an
		/// Initialize call that the sequencer makes after adding the component.
		/// </summary>
		protected SequencerCommand()
		{
			parameters = Sequencer.s_awakeArgs ?? new string[0];
			speaker = Sequencer.s_awakeSpeaker;
			listener = Sequencer.s_awakeListener;
			isPlaying = true;
		}

		protected void Stop()
		{
			isPlaying = false;
		}

		protected string GetParameter(int i, string defaultValue = null)
		{
			return parameters != null && i < parameters.Length ? parameters[i] : defaultValue;
		}

		protected float GetParameterAsFloat(int i, float defaultValue = 0)
		{
			float f;
			return float.TryParse(GetParameter(i), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		protected int GetParameterAsInt(int i, int defaultValue = 0)
		{
			int n;
			return int.TryParse(GetParameter(i), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : defaultValue;
		}

		protected bool GetParameterAsBool(int i, bool defaultValue = false)
		{
			bool b;
			return bool.TryParse(GetParameter(i), out b) ? b : defaultValue;
		}

		protected Transform GetSubject(int i, Transform defaultSubject = null)
		{
			var name = GetParameter(i);
			if (string.IsNullOrEmpty(name)) return defaultSubject != null ? defaultSubject : speaker;
			return Sequencer.FindSubject(name, speaker, listener, defaultSubject);
		}
	}

	// Fade(in|out|stay|unstay, duration[, color]): the screen fade draws nothing here; it keeps its timing.
	public class SequencerCommandFade : SequencerCommand
	{
		static int fading;
		float endTime;
		bool counted;

		public static bool IsFading()
		{
			return fading > 0;
		}

		void Start()
		{
			var direction = GetParameter(0, "in").ToLowerInvariant();
			endTime = DialogueTime.time + GetParameterAsFloat(1, 1);
			if (direction == "unstay" || GetParameterAsFloat(1, 1) <= 0)
			{
				Stop();
				return;
			}
			fading++;
			counted = true;
		}

		void Update()
		{
			if (DialogueTime.time >= endTime) Stop();
		}

		void OnDestroy()
		{
			if (counted) fading--;
			counted = false;
		}
	}
}
