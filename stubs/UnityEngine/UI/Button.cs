// Stands in for UnityEngine.UI.Button: a submit on an active, interactable button invokes onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();

		internal override void Submit()
		{
			if (isActiveAndEnabled && interactable)
				onClick.Invoke();
		}
	}
}
