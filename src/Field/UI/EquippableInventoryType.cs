/*
 * Lists the equippable inventory categories Mods, Patches and Beats, numbered 0 to 2.
 */
using Global.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Field.UI
{
    public enum EquippableInventoryType
    {
        Mods,
        Patches,
        Beats,
    }
}
