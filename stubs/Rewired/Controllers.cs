// Stands in for Rewired's controllers and element maps, as far as the glyph helpers read them: a controller's
// type, id and hardware GUID, a joystick's 2D axes, and the map of an element to an action.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Joystick
	}

	public enum ModifierKey
	{
		None,
		Shift,
		Alt,
		Control,
		Command
	}

	public enum Pole
	{
		Positive,
		Negative
	}

	public class Controller
	{
		// Stand-in only: the start or a test makes the controllers it plugs in.
		public Controller(ControllerType type, int id, Guid hardwareTypeGuid)
		{
			this.type = type;
			this.id = id;
			this.hardwareTypeGuid = hardwareTypeGuid;
		}

		public ControllerType type { get; }
		public int id { get; }
		public Guid hardwareTypeGuid { get; }

		public sealed class Axis
		{
			internal Axis(int elementId)
			{
				elementIdentifier = new ControllerElementIdentifier(elementId);
			}

			public ControllerElementIdentifier elementIdentifier { get; }
		}

		public sealed class Axis2D
		{
			internal Axis2D(int xElementId)
			{
				xAxis = new Axis(xElementId);
			}

			public Axis xAxis { get; }
		}
	}

	public sealed class Joystick : Controller
	{
		// Stand-in only: stickXElementIds are the element ids of the X axes of the joystick's sticks.
		public Joystick(int id, Guid hardwareTypeGuid, params int[] stickXElementIds)
			: base(ControllerType.Joystick, id, hardwareTypeGuid)
		{
			List<Axis2D> sticks = new List<Axis2D>();
			foreach (int elementId in stickXElementIds)
				sticks.Add(new Axis2D(elementId));
			Axes2D = sticks;
		}

		public IList<Axis2D> Axes2D { get; }
	}

	public sealed class ControllerElementIdentifier
	{
		internal ControllerElementIdentifier(int id)
		{
			this.id = id;
		}

		public int id { get; }
	}

	public sealed class ActionElementMap
	{
		// Stand-in only: which action of which controller this element drives.
		public ControllerType controllerType;
		public int controllerId;
		public string actionName;

		public int elementIdentifierId;
		public Pole axisContribution;
		public ModifierKey modifierKey1;
		public ModifierKey modifierKey2;
		public ModifierKey modifierKey3;
	}
}
