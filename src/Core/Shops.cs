/*
 * Lets Lua dialogue call ShopSoldOut while this component exists, from registration in Start until
 * unregistration in OnDestroy; a shop counts as sold out when the player has every item in its
 * SaleItems, and a shop with no sale items counts as sold out too.
 */
#region

using PixelCrushers.DialogueSystem;
using UnityEngine;

#endregion

namespace Core
{
    public class Shops : MonoBehaviour
    {
        private void Start()
        {
            LuaHelper.Register("ShopSoldOut", this);
        }

        private void OnDestroy()
        {
            LuaHelper.Unregister("ShopSoldOut");
        }

        public bool ShopSoldOut(string shopName)
        {
            var shop = DialogueManager.MasterDatabase.GetItem(shopName);

            var shopItems = DialogueManager.MasterDatabase.GetStrip(shop.Name, "SaleItems");

            foreach (var it in shopItems)
            {
                if (CoreHelper.HasItem(it) == false)
                    return false;
            }

            return true;
        }
    }
}
