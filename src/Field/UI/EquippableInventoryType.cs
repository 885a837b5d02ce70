using Global.UI;
using Global.UI.Alert;
using Global.UI.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AlertData = Global.UI.Alert.AlertData;

namespace Field.UI
{
    /// <summary>
    /// The three equippable item lists shown in this inventory screen.
    /// </summary>
    public enum EquippableInventoryType
    {
        Mods,
        Patches,
        Beats,
    }
}
