// Stands in for UnityEngine.EventSystems.EventSystem: the current selection, select/deselect events, the
// navigation, submit and cancel that an input module would send to the selected object, and a pointer click.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	// Stand-in only: the four directions of SendMove.
	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down
	}

	public class EventSystem : MonoBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		private GameObject selected;
		private bool selecting;

		// The first enabled EventSystem; null while none is enabled.
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		public GameObject currentSelectedGameObject { get { return selected; } }

		private void OnEnable()
		{
			systems.Add(this);
		}

		private void OnDisable()
		{
			systems.Remove(this);
		}

		public void SetSelectedGameObject(GameObject selection)
		{
			if (selecting)
			{
				Debug.LogError("Attempting to select " + selection + " while already selecting an object.");
				return;
			}
			if (selection == selected)
				return;
			selecting = true;
			foreach (IDeselectHandler handler in Receivers<IDeselectHandler>(selected))
				handler.OnDeselect(new BaseEventData());
			selected = selection;
			foreach (ISelectHandler handler in Receivers<ISelectHandler>(selected))
				handler.OnSelect(new BaseEventData());
			selecting = false;
		}

		// The components of go that take the event: enabled behaviours on an active object, as Unity's ExecuteEvents.
		private static List<T> Receivers<T>(GameObject go) where T : class
		{
			List<T> result = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return result;
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T handler && (b == null || b.isActiveAndEnabled))
					result.Add(handler);
			}
			return result;
		}

		// Stand-in only: what the input module does for a UI move (UIHorizontal/UIVertical) on the selected object.
		public static void SendMove(MoveDirection dir)
		{
			EventSystem es = current;
			if (es == null)
				return;
			foreach (Selectable s in Receivers<Selectable>(es.selected))
				s.Move(es, dir);
		}

		// Stand-in only: a Submit press on the selected object (a Button invokes onClick, a Toggle flips).
		public static void SendSubmit()
		{
			EventSystem es = current;
			if (es == null)
				return;
			foreach (Selectable s in Receivers<Selectable>(es.selected))
				s.Submit();
		}

		// Stand-in only: a Cancel press on the selected object (an open dropdown closes).
		public static void SendCancel()
		{
			EventSystem es = current;
			if (es == null)
				return;
			foreach (Selectable s in Receivers<Selectable>(es.selected))
				s.Cancel();
		}

		// Stand-in only: a mouse click on go, as the input module sends it: the press selects an interactable
		// selectable, the click acts on it (value: where on a slider, which option of a dropdown).
		public static void SendPointerClick(GameObject go, string value)
		{
			EventSystem es = current;
			if (es == null)
				return;
			foreach (Selectable s in Receivers<Selectable>(go))
			{
				if (s.interactable)
					es.SetSelectedGameObject(go);
				s.Click(value);
			}
		}
	}
}
