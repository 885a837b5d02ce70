/*
 * Draws one entry of the combat turn menu from a Data struct. Load copies the struct, sets the
 * title and icon, resets the highlight, restarts the effect animator, can set an animator bool,
 * and hides the frame for Merch items. Unity's selection events then call OnSelect and OnDeselect,
 * which turn the cursor on or off and recolour the title and outline, greying inactive entries.
 * OnClick passes the stored Data to the parent TurnMenuBank.
 */
using System;
using Global.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Combat.UI
{
    public class TurnMenuItem : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public struct Data
        {
            public string title;
            public Sprite sprite;
            public Item item;
            public Action<TurnMenuItem.Data> onSelect;
            public Action<TurnMenuItem.Data> onClick;
            public bool active;
            public GameObject listBoxObject;
            public string animBoolParam;
            public string onClickSound;
            public int targetIndex;
        }

        /// <summary>
        /// Sets active to true, because a plain new Data() would leave it false and draw the entry
        /// greyed out.
        /// </summary>
        public static Data NewData
        {
            get
            {
                TurnMenuItem.Data result = new Data();
                result.active = true;
                return result;
            }
        }

        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Animator effectAnim;
        [SerializeField]
        private GameObject frame;
        [SerializeField]
        private GameObject cursor;
        private bool active = true;
        private const float inactiveColor= .5283f;

        public Data data;
        public void Load(Data d)
        {
            data = d;
            UIHelper.SetText(this.title, data.title);
            this.icon.sprite = data.sprite;
            this.active = data.active;
            // Reuses the deselect styling to reset the cursor, outline and title colour for the
            // new data. Passing null works because OnDeselect never reads its argument.
            OnDeselect(null);
            // Rebind followed by Update(0) returns the animator to its default state, so a reused
            // entry drops the previous effect. This step is skipped while the animator's object is
            // inactive.
            if (effectAnim.gameObject.activeInHierarchy)
            {
                effectAnim.Rebind();
                effectAnim.Update(0);
            }
            if (!string.IsNullOrEmpty(data.animBoolParam)) 
            {
                effectAnim.SetBool(data.animBoolParam, true);
            }

            if (d.item != null) 
            {
                frame.SetActive(Core.CoreHelper.GetItemType(d.item) != ArticyEnums.ItemType.Merch);
            }
        }
        public void OnSelect(BaseEventData eventData)
        {
            // onSelect is called without a null check, so Data must supply it before the entry can
            // be selected.
            data.onSelect(data);
            Outline outline = Logging.GetComponent<Outline>(effectAnim.gameObject);
            cursor.SetActive(true);
            if (active)
            {
                this.title.color = new Color(1f, 1f, 1f);
                outline.effectColor = new Color(1f, 1f, 1f);
            }
            else
            {
                this.title.color = new Color(inactiveColor, inactiveColor, inactiveColor);
                outline.effectColor = new Color(inactiveColor, inactiveColor, inactiveColor);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Outline outline = Logging.GetComponent<Outline>(effectAnim.gameObject);
            outline.effectColor = new Color(0f, 0f, 0f);
            cursor.SetActive(false);
            if (active)
            {
                this.title.color = new Color(1f, 1f, 1f);
            }
            else
            {
                this.title.color = new Color(inactiveColor, inactiveColor, inactiveColor);
            }
        }

        public void OnClick()
        {
                GetComponentInParent<TurnMenuBank>().ClickItem(data);
        }
    }
}
