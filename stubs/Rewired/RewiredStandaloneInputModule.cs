// Stands in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule, the UI input module on the
// EventSystem object: it keeps the pointer flags that the game sets.
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		public bool allowMouseInput { get; set; } = true;
		public bool allowMouseInputIfTouchSupported { get; set; } = true;
		public bool allowTouchInput { get; set; } = true;
	}
}
