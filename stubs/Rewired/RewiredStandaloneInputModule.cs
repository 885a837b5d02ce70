// Stands in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule, the UI input module on the
// EventSystem object: it keeps the pointer flags that the game sets, and each frame turns player 0's
// UI actions into the EventSystem's move, submit and cancel on the selected object, and a mouse click (while
// mouse input is allowed) into a pointer click on the object clicked.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		public bool allowMouseInput { get; set; } = true;
		public bool allowMouseInputIfTouchSupported { get; set; } = true;
		public bool allowTouchInput { get; set; } = true;

		public string horizontalAxis = "UIHorizontal";
		public string verticalAxis = "UIVertical";
		public string submitButton = "Submit";
		public string cancelButton = "Cancel";

		private GameObject clickTarget;
		private string clickValue;

		// Stand-in only: the mouse clicks target in the next frame; value is where on a slider, or which option of
		// a dropdown.
		public void Click(GameObject target, string value)
		{
			clickTarget = target;
			clickValue = value;
		}

		void Update()
		{
			if (EventSystem.current == null || EventSystem.current.gameObject != gameObject)
				return;
			Player player = ReInput.players.GetPlayer(0);
			// An axis at 0 is no move.
			if (player.GetButtonDown(horizontalAxis) && player.GetAxisRaw(horizontalAxis) != 0f)
				EventSystem.SendMove(player.GetAxisRaw(horizontalAxis) < 0f ? MoveDirection.Left : MoveDirection.Right);
			if (player.GetButtonDown(verticalAxis) && player.GetAxisRaw(verticalAxis) != 0f)
				EventSystem.SendMove(player.GetAxisRaw(verticalAxis) < 0f ? MoveDirection.Down : MoveDirection.Up);
			if (player.GetButtonDown(submitButton))
				EventSystem.SendSubmit();
			if (player.GetButtonDown(cancelButton))
				EventSystem.SendCancel();
			// A click is sent once, even if its handler throws.
			GameObject target = clickTarget;
			clickTarget = null;
			if (target != null && allowMouseInput)
				EventSystem.SendPointerClick(target, clickValue);
		}
	}
}
