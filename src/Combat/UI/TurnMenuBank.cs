/*
 * Data source for the turn menu's list control. It keeps the ordered TurnMenuItem.Data entries,
 * reports their count, and records the list box object each entry is loaded into. SelectItem and
 * PlayerSelectItem reach entries through that stored listBoxObject. ClickItem runs an entry's
 * onClick only when the entry is active: it saves cursor memory first, then plays the entry's
 * sound or ConfirmUI. Inactive entries play ErrorUI.
 */
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;
using Global.UI;
using Global;

namespace Combat.UI
{
    public class TurnMenuBank : BaseListBank
    {
        /// <summary>
        /// Order matches the list control's content indices; it is created in Awake, so no method
        /// here may run before then.
        /// </summary>
        private List<TurnMenuItem.Data> items;

        void Awake()
        {
            items = new List<TurnMenuItem.Data>(10);
        }

        public void ClearItems()
        {
            items.Clear();
        }

        public void AddItem(TurnMenuItem.Data item)
        {
            items.Add(item);
        }

        public void SelectItem(int index)
        {
            // Needs a valid index whose entry already has a bound listBoxObject.
            UIHelper.SelectObject(items[index].listBoxObject);
            items[index].onSelect.Invoke(items[index]);
            items[index].listBoxObject.GetComponent<TurnMenuItem>().OnSelect(null);
        }

        public void PlayerSelectItem(int index)
        {
            items[index].listBoxObject.GetComponent<SelectableItem>().PlayerSelect();
        }

        public void ClickItem(TurnMenuItem.Data data)
        {
            if (data.active)
            {
                // Cursor memory is saved before onClick runs, so a later RestoreCursorMemory, such
                // as the one in the Back entry, returns to this position.
                gameObject.GetComponent<ListPositionCtrl>().SaveCursorMemory();
                data.onClick.Invoke(data);
                // An entry with no sound of its own falls back to ConfirmUI.
                if (string.IsNullOrEmpty(data.onClickSound))
                {
                    CommonObjects.GetFMODSoundEvents().PlayEvent("ConfirmUI");
                }
                else
                {
                    CommonObjects.GetFMODSoundEvents().PlayEvent(data.onClickSound);
                }
            }
            else
            {
                CommonObjects.GetFMODSoundEvents().PlayEvent("ErrorUI");
            }
        }

        public override int GetListLength()
        {
            return items.Count;
        }

        public override void LoadContent(GameObject listItem, int index)
        {
            // The entry is read, updated and stored back at the same index, so the list holds the
            // bound listBoxObject.
            var thisItem = items[index];

            // Only list boxes active in the hierarchy are recorded; otherwise the entry keeps its
            // earlier reference.
            if (listItem.activeInHierarchy)
            {
                thisItem.listBoxObject = listItem;
            }

            items[index] = thisItem;

            listItem.GetComponent<TurnMenuItem>().Load(thisItem);
        }
    }
}
