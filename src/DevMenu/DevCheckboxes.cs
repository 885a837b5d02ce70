/*
 * Toggle handler that copies the checkbox state into the party's escape-allowed override.
 */
using UnityEngine;

namespace DevMenu

{
    public class DevCheckboxes : MonoBehaviour
    {
        public void ToggleAllowEscape(bool enabled)
        {
            CommonObjects.GetParty().AllowEscapeOverride = enabled;
        }
    }
}
