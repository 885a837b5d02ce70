/*
 * A fast-travel list entry that holds one destination and labels itself with its FastTravelName.
 * Selecting it previews the destination's screenshot. Clicking it hides the fast-travel menu,
 * primes the destination's warp and starts the warp cutscene.
 */
using Global.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Field.UI
{
    public class FastTravelMenuItem : MonoBehaviour, IMenuItem, ISelectHandler
    {
        [SerializeField] private TextMeshProUGUI destName;

        private FastTravelDestination destination;

        #region UIElement implementation

        public void Load<ItemType>(ItemType data)
        {
            // Load expects a FastTravelDestination; the as cast gives null for any other type.
            destination = data as FastTravelDestination;
            UIHelper.SetText(destName, destination.AreaEntity.LookupValue("FastTravelName"));
        }

        public void OnSelect(BaseEventData eventData)
        {
            var fieldMain = CommonObjects.GetFieldMain();
            fieldMain.fastTravelUI.LoadDestination(destination);
        }

        #endregion UIElement implementation

        public void OnClick()
        {
            FieldMain fieldMain = CommonObjects.GetFieldMain();
            fieldMain.fastTravelUI.Hide();
            // The warp is primed before the cutscene is launched.
            destination.warp.PrimeWarp();
            fieldMain.fastTravel.LaunchWarpCutscene();
        }
    }
}
