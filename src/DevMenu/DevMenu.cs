/*
 * Hides the dev menu at start and turns on smooth camera follow. It also enables field player
 * control when a Player-tagged object exists. Each backquote key press toggles the menu.
 */
using UnityEngine;
using Rewired;
using Global.UI;

namespace DevMenu

{
    public class DevMenu : MonoBehaviour
    {   
        private Player player;

        private void Start()
        {
            transform.Find("DevMenu").gameObject.SetActive(false);
            CommonObjects.EnableSmoothCameraFollow(true);

            if (GameObject.FindWithTag("Player") != null)
                CommonObjects.GetFieldPlayer().Control.enabled = true;

            this.player = ReInput.players.GetPlayer(0);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                var devMenuGO = transform.Find("DevMenu").gameObject;
                // Visibility flips from the current state. Mouse and touch input are enabled only
                // while the menu shows, and the cursor is shown whenever the menu is open or the
                // config is not borderless.
                var devMenuVisible = !devMenuGO.activeInHierarchy;
                devMenuGO.SetActive(devMenuVisible);

                CommonObjects.GetInputModule().allowMouseInput = devMenuVisible;
                CommonObjects.GetInputModule().allowMouseInputIfTouchSupported = devMenuVisible;
                CommonObjects.GetInputModule().allowTouchInput = devMenuVisible;
                
                UIHelper.ShowMouse(devMenuVisible || !CommonObjects.GetGlobal().config.borderless);
            }
        }
    }
}
