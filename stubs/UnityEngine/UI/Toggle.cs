// Stands in for UnityEngine.UI.Toggle: isOn, its change event, and a submit that flips it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		private bool on;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		public bool isOn
		{
			get { return on; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		private void Set(bool value, bool notify)
		{
			if (on == value)
				return;
			on = value;
			if (notify)
				onValueChanged.Invoke(on);
		}

		internal override void Submit()
		{
			if (isActiveAndEnabled && interactable)
				isOn = !isOn;
		}
	}
}
