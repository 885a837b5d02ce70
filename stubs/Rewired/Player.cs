// Stands in for Rewired.Player: the buttons and axes of one player by action name, its controllers and its
// input event delegates. A press is seen from the frame after it is made: GetButtonDown/GetButtonUp hold for
// that one frame, counted by UnityEngine.Time.frameCount.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed class Player
	{
		sealed class ButtonState
		{
			public bool held;
			public int downFrame = int.MaxValue;
			public int upFrame = int.MinValue;
		}

		readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();
		readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		readonly List<Action<InputActionEventData>> inputDelegates = new List<Action<InputActionEventData>>();

		internal Player()
		{
			controllers = new ControllerHelper();
		}

		public bool isPlaying { get; set; } = true;
		public ControllerHelper controllers { get; }

		// Stand-in only: holds (down true) or lets go of the button of an action; source is the controller that
		// gives the input (the keyboard when null).
		public void SetButton(string action, bool down, Controller source = null)
		{
			ButtonState state = Button(action);
			int next = Time.frameCount + 1;
			if (down && !state.held)
				state.downFrame = next;
			else if (!down && state.held)
				state.upFrame = next;
			state.held = down;
			controllers.lastActive = source ?? controllers.Keyboard;
		}

		// Stand-in only: a short press: down in the next frame, up in the one after.
		public void Press(string action, Controller source = null)
		{
			ButtonState state = Button(action);
			state.held = false;
			state.downFrame = Time.frameCount + 1;
			state.upFrame = Time.frameCount + 2;
			controllers.lastActive = source ?? controllers.Keyboard;
		}

		// Stand-in only: sets the value (-1 to 1) of an axis action until it is set again.
		public void SetAxis(string action, float value, Controller source = null)
		{
			axes[action] = value;
			controllers.lastActive = source ?? controllers.Keyboard;
		}

		public bool GetButton(string actionName)
		{
			if (!isPlaying || !buttons.TryGetValue(actionName, out ButtonState state))
				return false;
			int frame = Time.frameCount;
			if (frame < state.downFrame)
				return false;
			return state.held || frame < state.upFrame;
		}

		public bool GetButtonDown(string actionName)
		{
			return isPlaying && buttons.TryGetValue(actionName, out ButtonState state) && state.downFrame == Time.frameCount;
		}

		public bool GetButtonUp(string actionName)
		{
			return isPlaying && buttons.TryGetValue(actionName, out ButtonState state) && state.upFrame == Time.frameCount;
		}

		public float GetAxisRaw(string actionName)
		{
			return isPlaying && axes.TryGetValue(actionName, out float value) ? value : 0f;
		}

		public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
		{
			return new Vector2(GetAxisRaw(xAxisActionName), GetAxisRaw(yAxisActionName));
		}

		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
		{
			inputDelegates.Add(callback);
		}

		ButtonState Button(string action)
		{
			if (!buttons.TryGetValue(action, out ButtonState state))
			{
				state = new ButtonState();
				buttons[action] = state;
			}
			return state;
		}

		// Each frame, every delegate hears of each action that has input in that frame.
		internal void SendInputEvents()
		{
			if (!isPlaying || inputDelegates.Count == 0)
				return;
			List<string> active = new List<string>();
			foreach (KeyValuePair<string, ButtonState> pair in buttons)
				if (GetButton(pair.Key) || GetButtonUp(pair.Key))
					active.Add(pair.Key);
			foreach (KeyValuePair<string, float> pair in axes)
				if (pair.Value != 0f)
					active.Add(pair.Key);
			foreach (string action in active)
			{
				InputActionEventData data = new InputActionEventData(action, controllers.lastActive);
				foreach (Action<InputActionEventData> callback in inputDelegates.ToArray())
					callback(data);
			}
		}

		public sealed class ControllerHelper
		{
			internal Controller lastActive;

			internal ControllerHelper()
			{
				Keyboard = new Controller(ControllerType.Keyboard, 0, Guid.Empty);
				maps = new MapHelper();
			}

			public Controller Keyboard { get; }
			public MapHelper maps { get; }

			public Controller GetLastActiveController()
			{
				return lastActive;
			}

			public sealed class MapHelper
			{
				readonly List<ActionElementMap> all = new List<ActionElementMap>();

				public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, int controllerId, string actionName, bool skipDisabledMaps)
				{
					return all.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.actionName == actionName);
				}

				public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
				{
					return all.Find(m => m.controllerType == controllerType && m.actionName == actionName);
				}

				public int GetElementMapsWithAction(ControllerType controllerType, int controllerId, string actionName, bool skipDisabledMaps, List<ActionElementMap> results)
				{
					results.Clear();
					results.AddRange(all.FindAll(m => m.controllerType == controllerType && m.controllerId == controllerId && m.actionName == actionName));
					return results.Count;
				}
			}
		}
	}

	public struct InputActionEventData
	{
		readonly string action;
		readonly Controller source;

		internal InputActionEventData(string action, Controller source)
		{
			this.action = action;
			this.source = source;
		}

		public IList<InputActionSourceData> GetCurrentInputSources()
		{
			List<InputActionSourceData> sources = new List<InputActionSourceData>();
			if (source != null)
				sources.Add(new InputActionSourceData(source));
			return sources;
		}
	}

	public struct InputActionSourceData
	{
		internal InputActionSourceData(Controller controller)
		{
			this.controller = controller;
		}

		public Controller controller { get; }
	}
}
