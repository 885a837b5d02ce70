// Stands in for FMOD's core and Studio API (namespaces FMOD and FMOD.Studio): event instances, their
// descriptions, the Studio system's global parameters and buses. Nothing plays; every call is recorded in
// FMODUnity.RuntimeManager's log.
using System;
using FMODUnity;

namespace FMOD
{
	public enum RESULT
	{
		OK
	}
}

namespace FMOD.Studio
{
	public enum PLAYBACK_STATE
	{
		PLAYING,
		SUSTAINING,
		STOPPED,
		STARTING
	}

	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE
	}

	[Flags]
	public enum EVENT_CALLBACK_TYPE : uint
	{
		STOPPED = 1
	}

	public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

	public struct EventInstance
	{
		public IntPtr handle;

		internal EventInstance(IntPtr handle)
		{
			this.handle = handle;
		}

		RuntimeManager.InstanceRecord Record { get { return RuntimeManager.Find(handle); } }

		public RESULT start()
		{
			RuntimeManager.InstanceRecord r = Record;
			if (r != null)
				r.State = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			// The stop mode is ignored here, unlike FMOD, where ALLOWFADEOUT lets the event play
			// its fade-out before stopping.
			RuntimeManager.Stop(Record);
			return RESULT.OK;
		}

		public RESULT release()
		{
			RuntimeManager.InstanceRecord r = Record;
			if (r != null)
				r.Released = true;
			return RESULT.OK;
		}

		public RESULT setPaused(bool paused)
		{
			RuntimeManager.InstanceRecord r = Record;
			if (r != null)
				r.Paused = paused;
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			RuntimeManager.InstanceRecord r = Record;
			// An unknown handle reads as STOPPED with OK here, unlike FMOD, which returns an
			// invalid-handle error.
			state = r != null ? r.State : PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		public RESULT getDescription(out EventDescription description)
		{
			RuntimeManager.InstanceRecord r = Record;
			description = new EventDescription(r?.Path);
			return RESULT.OK;
		}

		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
		{
			RuntimeManager.InstanceRecord r = Record;
			if (r != null)
				r.Parameters[name] = value;
			return RESULT.OK;
		}

		public RESULT getParameterByName(string name, out float value)
		{
			RuntimeManager.InstanceRecord r = Record;
			value = 0f;
			if (r != null)
				r.Parameters.TryGetValue(name, out value);
			return RESULT.OK;
		}

		public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask)
		{
			RuntimeManager.InstanceRecord r = Record;
			if (r != null)
			{
				r.Callback = callback;
				r.CallbackMask = callbackmask;
			}
			return RESULT.OK;
		}
	}

	public struct EventDescription
	{
		readonly string path;

		internal EventDescription(string path)
		{
			this.path = path;
		}

		public RESULT getPath(out string path)
		{
			path = this.path;
			return RESULT.OK;
		}
	}

	// The Studio system: its global parameters.
	public struct System
	{
		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
		{
			RuntimeManager.GlobalParameters[name] = value;
			return RESULT.OK;
		}

		public RESULT getParameterByName(string name, out float value)
		{
			RuntimeManager.GlobalParameters.TryGetValue(name, out value);
			return RESULT.OK;
		}
	}

	public struct Bus
	{
		readonly string path;

		internal Bus(string path)
		{
			this.path = path;
		}

		// The stand-in has no mixer routing, so a bus stops every event that is not already stopped.
		public RESULT stopAllEvents(STOP_MODE stopmode)
		{
			RuntimeManager.StoppedBuses.Add(path);
			foreach (RuntimeManager.InstanceRecord r in RuntimeManager.Instances.ToArray())
				RuntimeManager.Stop(r);
			return RESULT.OK;
		}
	}
}
