/*
 * When checked, sets the shared quick-save slot to the number parsed from this object's name.
 */
using UnityEngine;
using System;
using static Global.AssetLoader;

namespace DevMenu

{
    public class DevQuickSaveCheckbox : MonoBehaviour
    {
        public void SetSlot(bool enabled)
        {
            if (enabled) 
                DevQuickSaveButton.Slot = Convert.ToInt32(gameObject.name);
        }
    }
}
