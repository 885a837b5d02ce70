/*
 * Runs a help overlay that the player can open from the combat turn menu. Update does nothing but
 * hide the info glyph when the turn menu is not showing. While the overlay is closed, a Help press
 * loads every tab, selects the first active one, darkens the screen and hides the turn menu,
 * keeping it from turning back on. While the overlay is open, Help or Cancel hides the tabs and
 * lifts that block. Whether the overlay is open is read from the darken animator's state rather
 * than from a stored flag.
 */
using System.Collections.Generic;
using ArticyEnums;
using Global.UI;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;

namespace Combat.UI
{
    /// <summary>
    /// UI for measure tabs in combat.
    /// </summary>
    public class CombatCallForHelp : MonoBehaviour
    {
        // Reference
        private Player input;
        private CombatMain main;

        [SerializeField]
        private List<MeasureHelpTab> helpTabs;
        [SerializeField]
        private Animator helpDarken;
        [SerializeField]
        private Animator backGlyph;
        [SerializeField]
        private Animator infoGlyph;

        private void Awake()
        {
            input = ReInput.players.GetPlayer(0);
            main = CommonObjects.GetCombatMain();
        }

        private void Update()
        {
            if (!main.IsPlayerTurnMenuShowing())
            {
                infoGlyph.SetBool("Active", false);
                return;
            }

            if (!IsShowing())
            {
                // AllClear compares only measure effects and the bar effect against their clear
                // items, so the glyph and menu are offered once either stave holds a non-clear
                // measure or bar effect.
                bool allClearCheck = main.playerStave.AllClear() && main.enemyStave.AllClear();
                infoGlyph.SetBool("Active", !allClearCheck);
                // A frame on which Interact or Cancel is also pressed does not open the overlay.
                if (input.GetButtonDown("Help") && !input.GetButtonDown("Interact") && !input.GetButtonDown("Cancel") && !allClearCheck)
                {
                    // the call for help menu got pulled up
                    foreach (var tab in helpTabs)
                    {
                        tab.Load();
                    }

                    // Counted after Load, since Load can change which tabs are active; for
                    // example, two active tabs show the arrows and one does not.
                    bool result = ActiveHelpTabCount() > 1;
                    var firstTab = helpTabs.Find((MeasureHelpTab tab) => tab.gameObject.activeInHierarchy);
                    UIHelper.SelectObject(firstTab.gameObject);
                    firstTab.ShowArrows(result);
                    helpDarken.SetBool("Active", true);
                    backGlyph.SetBool("Active", true);
                    infoGlyph.SetBool("Active", false);
                    // The block is set to true here and set back to false on close.
                    main.ui.turnMenu.SquelchTurningOn = true;
                    main.ui.turnMenu.listControl.selectedContentID = 0;
                    main.turnMenuAnim.SetTrigger("Swap");
                    main.ui.turnMenu.Hide();
                }
            }
            else
            {
                if (input.GetButtonDown("Help") || input.GetButtonDown("Cancel"))
                {
                    // turn this off
                    helpDarken.SetBool("Active", false);
                    backGlyph.SetBool("Active", false);
                    infoGlyph.SetBool("Active", true);
                    foreach (var tab in helpTabs)
                    {
                        tab.Hide();
                    }
                    main.ui.turnMenu.SquelchTurningOn = false;
                    main.ui.turnMenu.listControl.selectedContentID = 0;
                    main.turnMenuAnim.SetTrigger("Swap");
                }
                else
                {
                    // While the overlay stays open, the info glyph is turned off again on every
                    // frame.
                    infoGlyph.SetBool("Active", false);
                }
            }
        }

        // Function returns if this script is displaying the call for help menu
        public bool IsShowing()
        {
            // The state is read from layer 0, so this returns true only after the animator has
            // entered the "Active" state, not on the same frame that SetBool is called.
            return (helpDarken.GetCurrentAnimatorStateInfo(0).IsName("Active"));
        }

        // Function gets the amnount of active tabs on the help options
        private int ActiveHelpTabCount()
        {
            int count = 0;
            foreach (var tab in helpTabs)
            {
                if (tab.gameObject.activeInHierarchy)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
