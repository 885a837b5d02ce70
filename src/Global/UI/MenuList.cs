/*
 * Builds a vertical list of menu entries from a data list by cloning a template under this object,
 * one clone per element. Each clone's Selectable is linked to the previous one for up/down
 * navigation, optionally wrapping from last to first. Each clone's IMenuItem component is loaded
 * with its element. The clones are kept in order so callers can fetch entries by index afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Global.UI{
	public class MenuList : MonoBehaviour{
		[SerializeField] private GameObject templateItem;
		[SerializeField] [Tooltip("Navigation wraps around top to bottom & bottom to top")] private bool wrapAround;

		private List<GameObject> menuItems;

		/////returns the selected gameobject if there is one
		public GameObject Load<ItemType>(List<ItemType> data, int selectIndex = 0){
			// The template must carry a Selectable and a component that implements both IMenuItem
			// and ISelectHandler. Empty data, or a selectIndex outside the list, leaves nothing
			// selected and returns null.
			GameObjectHelper.ClearChildren(gameObject);
			menuItems = new List<GameObject>();


			Selectable lastSelectable = null;
			Selectable firstSelectable = null;
			GameObject selectedObject = null;

			for(int i = 0; i < data.Count; i++){
                GameObject o = Instantiate(templateItem, transform);
                menuItems.Add(o);
				o.SetActive(true);
				Selectable thisSelectable = Logging.GetComponent<Selectable>(o);
				// Navigation is a struct, so copies are edited and then assigned back to both
				// Selectables.
				if(lastSelectable != null){
					Navigation newNav = thisSelectable.navigation;
					Navigation oldNav = lastSelectable.navigation;
					newNav.selectOnUp = lastSelectable;
					oldNav.selectOnDown = thisSelectable;
					thisSelectable.navigation = newNav;
					lastSelectable.navigation = oldNav;
				}
				lastSelectable = thisSelectable;
				IMenuItem item = (IMenuItem)(o.GetComponent(typeof(IMenuItem)));
				item.Load(data[i]);
				if(i == selectIndex){
					UIHelper.SelectObject(o);
					((ISelectHandler)item).OnSelect(null);
					selectedObject = o;
				}
				if(i == 0){
					firstSelectable = thisSelectable;
				}

				// With a single element, the first and last entries are the same, so up and down
				// both point at itself.
				if(wrapAround && i == data.Count - 1){
					Navigation thisNav = thisSelectable.navigation;
					Navigation firstNav = firstSelectable.navigation;
					thisNav.selectOnDown = firstSelectable;
					firstNav.selectOnUp = thisSelectable;
					firstSelectable.navigation = firstNav;
					thisSelectable.navigation = thisNav;
				}
			}

			return selectedObject;
		}

		public GameObject GetMenuItem(int index){
			// Returns null before any Load, or when the index is past the end of the list.
			if(menuItems == null || menuItems.Count < (index + 1)){
				return null;
			}
			return menuItems[index];
		}
		public GameObject GetFirstMenuItem(){
			return GetMenuItem(0);
		}
		public GameObject GetLastMenuItem(){
			if(menuItems == null || menuItems.Count == 0){
				return null;
			}
			return menuItems[menuItems.Count - 1];
		}
	}
}
