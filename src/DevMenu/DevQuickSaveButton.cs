/*
 * Saves and loads the game at a static slot number, shared by all instances and set by the slot
 * checkboxes. With autoLoad on, Start sets the slot to autoLoadSlot and restarts into that save;
 * otherwise it resets the slot to 0.
 */
using UnityEngine;
using System;
using TMPro;
using Global;

namespace DevMenu

{
    public class DevQuickSaveButton : MonoBehaviour
    {
        public bool autoLoad;
        public int autoLoadSlot;
        public static int Slot { get; set; }

        void Start()
        {
            if (autoLoad)
            {
                Slot = autoLoadSlot;
                Load();
            }
            else Slot = 0;
        }

        public void Save()
        {
            CommonObjects.GetGlobal().gameSaver.SaveGameAtSlot("", Slot);
        }

        public void Load()
        {
            CommonObjects.GetGlobal().gameSaver.RestartAndLoadGameAtSlot(Slot);
        }

        private int GetSlot()
        {
            return Convert.ToInt32(GetComponentInChildren<TextMeshProUGUI>().text);
        }
    }
}
