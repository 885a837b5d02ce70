/*
 * Toggles a help window on the main menu with the Help button. Opening stores the current
 * selection, sets the window's Active bool, selects its first element and disables the menu's
 * Animator. Closing with Help or Cancel reverses this, resets the stats panel to Idle and
 * re-enables the Animator at the end of the frame.
 */
using System.Collections;
using Global;
using Global.UI;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Field.UI
{
    public class GearCallForHelp : MonoBehaviour
    {
        private Player input;
        private GameObject prevSelection;

        private Animator ui;
        [SerializeField] private Animator infoWindow;
        [SerializeField] private Animator statsPanel;
        [SerializeField] private GameObject firstSelection;

        #region Unity hooks

        private void Awake()
        {
            input = ReInput.players.GetPlayer(0);
            ui = CommonObjects.GetMainMenuUI().GetComponent<Animator>();
        }

        // Update is called once per frame
        private void Update()
        {
            var pressed = input.GetButtonDown("Help");

            // Only the exact "Inactive" state on layer 0 counts as closed. Any other state,
            // including transitions, lets Help or Cancel close the window.
            if (infoWindow.GetCurrentAnimatorStateInfo(0).IsName("Inactive")) //if window is inactive, pop it open
            {
                if (pressed)
                {
                    prevSelection = EventSystem.current.currentSelectedGameObject;
                    infoWindow.SetBool("Active", true);
                    UIHelper.SelectObject(firstSelection);
                    // The main menu's Animator stays off for as long as the window is open.
                    ui.enabled = false;
                }
            }
            else
            {
                if (pressed || input.GetButtonDown("Cancel"))
                {
                    infoWindow.SetBool("Active", false);
                    statsPanel.Play("Idle");
                    // Selection goes back to whatever was selected when the window opened.
                    UIHelper.SelectObject(prevSelection);

                    // Re-enabling waits until the end of the current frame instead of happening
                    // here.
                    StartCoroutine(TurnOnUIAfterOneFrame());
                }
            }
        }

        IEnumerator TurnOnUIAfterOneFrame()
        {
            yield return new WaitForEndOfFrame();
            ui.enabled = true;
        }
        #endregion Unity hooks
    }
}
