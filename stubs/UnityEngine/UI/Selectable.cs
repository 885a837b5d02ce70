// Stands in for UnityEngine.UI.Selectable and Navigation: interactable, and explicit navigation that
// EventSystem.SendMove follows; the Submit, Cancel, Move and Click reactions of the Selectable kinds.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;
	}

	public class Selectable : MonoBehaviour
	{
		private bool isInteractable = true;

		public Navigation navigation { get; set; }

		public bool interactable
		{
			get { return isInteractable; }
			set
			{
				if (isInteractable == value)
					return;
				isInteractable = value;
				// A selection that stops being interactable is dropped, as in Unity.
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		internal Selectable Neighbour(MoveDirection dir)
		{
			switch (dir)
			{
				case MoveDirection.Up: return navigation.selectOnUp;
				case MoveDirection.Down: return navigation.selectOnDown;
				case MoveDirection.Left: return navigation.selectOnLeft;
				default: return navigation.selectOnRight;
			}
		}

		// Moves the selection to the neighbour in that direction, if it is there and active.
		internal virtual void Move(EventSystem es, MoveDirection dir)
		{
			Selectable next = Neighbour(dir);
			if (next != null && next.isActiveAndEnabled)
				es.SetSelectedGameObject(next.gameObject);
		}

		internal virtual void Submit()
		{
		}

		internal virtual void Cancel()
		{
		}

		// A pointer click acts as a submit on the kinds that take no value.
		internal virtual void Click(string value)
		{
			Submit();
		}
	}
}
