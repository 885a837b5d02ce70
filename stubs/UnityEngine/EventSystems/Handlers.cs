// Stands in for UnityEngine.EventSystems.BaseEventData, ISelectHandler and IDeselectHandler: the selection events
// that EventSystem.SetSelectedGameObject sends to the components of the old and the new selection.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler
	{
		void OnDeselect(BaseEventData eventData);
	}
}
