// Stands in for UnityEngine.UI.Slider (left to right, from 0): value clamped to maxValue, its change event, and
// left/right moves that step it by a tenth when no neighbour is set that way, and a click that sets it.
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		private float current;
		private float max = 1f;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		public float value
		{
			get { return current; }
			set { Set(value, true); }
		}

		public float maxValue
		{
			get { return max; }
			set
			{
				if (max == value)
					return;
				max = value;
				Set(current, true);
			}
		}

		public void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private void Set(float input, bool notify)
		{
			float clamped = Mathf.Clamp(input, 0f, max);
			if (current == clamped)
				return;
			current = clamped;
			if (notify)
				onValueChanged.Invoke(current);
		}

		internal override void Move(EventSystem es, MoveDirection dir)
		{
			bool horizontal = dir == MoveDirection.Left || dir == MoveDirection.Right;
			if (horizontal && interactable && Neighbour(dir) == null)
				Set(current + (dir == MoveDirection.Left ? -0.1f : 0.1f) * max, true);
			else
				base.Move(es, dir);
		}

		// The pointer puts the handle at the value clicked.
		internal override void Click(string input)
		{
			if (input != null && isActiveAndEnabled && interactable)
				value = float.Parse(input, CultureInfo.InvariantCulture);
		}
	}
}
