// Stands in for FMODUnity (RuntimeManager, EventNotFoundException). Nothing plays: one-shots, event instances
// (path, state, pause, parameters), global parameters and bus stops are recorded in a stand-in-only log that
// a test or the start reads back. As in FMOD, the STOPPED callback of an instance is called at the manager's
// next update (its hidden object's Update), not inside stop(). The log lives as long as that object: after
// an engine reset the next FMOD call starts a new one.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	public class RuntimeManager : MonoBehaviour
	{
		// Stand-in only: one instance made by CreateInstance, as the log keeps it.
		public sealed class InstanceRecord
		{
			public IntPtr Handle;
			public string Path;
			public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
			public bool Paused;
			public bool Released;
			public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
			internal EVENT_CALLBACK Callback;
			internal EVENT_CALLBACK_TYPE CallbackMask;
		}

		static RuntimeManager manager;
		static readonly List<OneShot> oneShots = new List<OneShot>();
		static readonly List<InstanceRecord> instances = new List<InstanceRecord>();
		static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();
		static readonly List<string> stoppedBuses = new List<string>();
		static readonly List<InstanceRecord> pendingStopped = new List<InstanceRecord>();
		static long nextHandle;

		// Stand-in only: a one-shot event played by PlayOneShot.
		public struct OneShot
		{
			public string Path;
			public Vector3 Position;
		}

		// Stand-in only: the log.
		public static List<OneShot> OneShots { get { Ensure(); return oneShots; } }
		public static List<InstanceRecord> Instances { get { Ensure(); return instances; } }
		public static Dictionary<string, float> GlobalParameters { get { Ensure(); return globalParameters; } }
		public static List<string> StoppedBuses { get { Ensure(); return stoppedBuses; } }

		public static FMOD.Studio.System StudioSystem
		{
			get { return new FMOD.Studio.System(); }
		}

		public static void PlayOneShot(string path, Vector3 position)
		{
			if (!IsEventPath(path))
			{
				Debug.LogWarning("[FMOD] Event not found: " + path);
				return;
			}
			OneShots.Add(new OneShot { Path = path, Position = position });
		}

		public static EventInstance CreateInstance(string path)
		{
			if (!IsEventPath(path))
				throw new EventNotFoundException(path);
			InstanceRecord r = new InstanceRecord { Handle = new IntPtr(++nextHandle), Path = path };
			Instances.Add(r);
			return new EventInstance(r.Handle);
		}

		public static Bus GetBus(string path)
		{
			return new Bus(path);
		}

		// The banks are not loaded here, so any "event:/..." path counts as an event.
		static bool IsEventPath(string path)
		{
			return path != null && path.StartsWith("event:/", StringComparison.Ordinal);
		}

		internal static InstanceRecord Find(IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			return Instances.Find(r => r.Handle == handle);
		}

		internal static void Stop(InstanceRecord r)
		{
			if (r == null || r.State == PLAYBACK_STATE.STOPPED)
				return;
			r.State = PLAYBACK_STATE.STOPPED;
			if (r.Callback != null && (r.CallbackMask & EVENT_CALLBACK_TYPE.STOPPED) != 0)
				pendingStopped.Add(r);
		}

		static void Ensure()
		{
			if (manager != null)
				return;
			oneShots.Clear();
			instances.Clear();
			globalParameters.Clear();
			stoppedBuses.Clear();
			pendingStopped.Clear();
			GameObject go = new GameObject("FMOD RuntimeManager");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<RuntimeManager>();
		}

		void Update()
		{
			InstanceRecord[] due = pendingStopped.ToArray();
			pendingStopped.Clear();
			foreach (InstanceRecord r in due)
				r.Callback(EVENT_CALLBACK_TYPE.STOPPED, r.Handle, IntPtr.Zero);
		}
	}

	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path)
			: base("[FMOD] Event not found: " + path)
		{
		}
	}
}
