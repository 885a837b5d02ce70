// Stands in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: listeners added in code (or by the scene builder
// in place of the inspector) are called in order by Invoke; an Instantiate copy gets its own event with the same listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		private readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (Action call in listeners.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Action<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}
