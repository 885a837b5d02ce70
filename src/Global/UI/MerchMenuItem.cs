/*
 * One entry of the merch list. Load stores the item and fills the entry's embedded ItemWindow.
 * Selecting the entry tells the main menu's merch screen which item is highlighted and remembers
 * this entry as the cursor position. Select and deselect also restyle the entry according to
 * whether it is active. Activate changes the active flag and reapplies the matching style at once,
 * depending on whether the event system currently has this entry selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using PixelCrushers.DialogueSystem;
using Field.UI;

namespace Global.UI{
	public class MerchMenuItem : MonoBehaviour, ISelectHandler, IDeselectHandler, IMenuItem{
		public Item merch{
			get;
			private set;
		}
		private bool active;

		[SerializeField] private ItemWindow itemWindow;
		[SerializeField] private Image stockIcon;
		[SerializeField] private Image itemType;
		[SerializeField] private GameObject cursor;
		[SerializeField] private Image optionContainer;
		[SerializeField] private Sprite selectedStockIcon;
		[SerializeField] private Sprite deselectedStockIcon;

		public void Load<ItemType>(ItemType data){
			// Data that is not an Item leaves merch null. Every loaded entry starts active, and no
			// character context is passed, so hype and glam are computed without one.
			merch = data as Item;

			itemWindow.Load(merch, null);
			active = true;
		}

		/// <summary>
		/// This runs for code-driven selection too, with null event data. Active entries get a
		/// white background with black text; inactive ones get a dark grey background with light
		/// grey text.
		/// </summary>
		public void OnSelect(BaseEventData eventData){
			MainMenuUI mui = CommonObjects.GetMainMenuUI();
			mui.merch.SelectMerch(merch);
			mui.merch.MerchListCursorMemory = gameObject;
			cursor.SetActive(true);
			if(active){
				stockIcon.sprite = selectedStockIcon;
				optionContainer.color = new Color(1f, 1f, 1f);
				itemWindow.gearName.color = new Color(0, 0, 0);
				itemWindow.stockCostText.color = new Color(0, 0, 0);
				stockIcon.color = new Color(1f, 1f, 1f);
				itemType.color = new Color(1f, 1f, 1f);
			}else{
				stockIcon.sprite = deselectedStockIcon;
				optionContainer.color = new Color(0.1698113f, 0.1698113f, 0.1698113f);
				itemWindow.gearName.color = new Color(0.754717f, 0.754717f, 0.754717f);
				itemWindow.stockCostText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
				stockIcon.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
				itemType.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
			}
		}

		/// <summary>
		/// The stock icon always reverts to the deselected sprite and the background always goes
		/// black. The text is white when active and light grey when not.
		/// </summary>
		public void OnDeselect(BaseEventData eventData){
			cursor.SetActive(false);
			stockIcon.sprite = deselectedStockIcon;
			if(active){
				optionContainer.color = new Color(0f, 0f, 0f);
				itemWindow.gearName.color = new Color(1f, 1f, 1f);
				itemWindow.stockCostText.color = new Color(1f, 1f, 1f);
				stockIcon.color = new Color(1f, 1f, 1f);
				itemType.color = new Color(1f, 1f, 1f);
			}else{
				optionContainer.color = new Color(0f, 0f, 0f);
				itemWindow.gearName.color = new Color(0.7568628f, 0.7568628f, 0.7568628f);
				itemWindow.stockCostText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
				stockIcon.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
				itemType.color = new Color(0.7529412f, 0.7529412f, 0.7529412f);
			}
		}

		public void OnClick(){
			CommonObjects.GetMainMenuUI().merch.ClickMerch(merch);
		}

		/// <summary>
		/// Calling OnSelect here also repeats the notification to the merch screen and the cursor
		/// memory.
		/// </summary>
		public void Activate(bool activate){
			active = activate;
			if(EventSystem.current.currentSelectedGameObject == gameObject){
				OnSelect(null);
			}else{
				OnDeselect(null);
			}
		}
	}
}
