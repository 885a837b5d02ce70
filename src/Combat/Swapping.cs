/*
 * Switches the active party character during combat. CheckSwaps buffers bumper and direct-swap
 * input, then Swap either runs the swap animation at once, while the turn menu is showing, or
 * queues a PlayerSwapInterruption for later. SwapCharacters asks the party to rotate, moves the
 * "Benched" animator layer, and tweens each character's parent to a rotated position. midTweenAnim
 * blocks further swaps until the tween time has passed, and Start caches input, party and the
 * position buffers, so it needs to run before any swap.
 */
using Pixelplacement;
using System.Collections;
using UnityEngine;
using Rewired;

namespace Combat
{
    [RequireComponent(typeof(CombatMain))]
    public class Swapping : MonoBehaviour
    {
        #region Variables
        private CombatMain main;
        private Player input;
        private Core.Party party;

        private bool midTweenAnim;
        /// <summary>
        /// A press stays buffered until swapping is enabled or the button is released, so holding a
        /// bumper through a blocked moment still swaps later.
        /// </summary>
        private bool leftSwapBuffered;
        private bool rightSwapBuffered;
        [SerializeField] private float playerSwapDuration;
        // Objects for holding data across the retro-tween swap animation
        private Vector3[] charPositions;
        private Vector3[] finalCharPositions;
        #endregion

        #region Main
        private void Start()
        {
            main = GetComponent<CombatMain>();
            input = ReInput.players.GetPlayer(0);
            party = CommonObjects.GetParty();
            midTweenAnim = false;
            leftSwapBuffered = false;
            rightSwapBuffered = false;
            charPositions = new Vector3[main.chars.Count];
            finalCharPositions = new Vector3[main.chars.Count];
        }
        #endregion

        #region Swapping
        public void CheckSwaps()
        {
            // Holding the escape or merch menu buttons suspends all swap input.
            if (input.GetButton("CombatEscape") || input.GetButton("CombatMerchMenu"))
                return;

            if (input.GetButtonDown("SwapLeft"))
                leftSwapBuffered = true;
            else if (input.GetButtonUp("SwapLeft"))
                leftSwapBuffered = false;

            if (input.GetButtonDown("SwapRight"))
                rightSwapBuffered = true;
            else if (input.GetButtonUp("SwapRight"))
                rightSwapBuffered = false;

            bool swappingEnabled = SwappingEnabled();
            // The left bumper wins when both are buffered, and a buffer is cleared only after it
            // is used.
            if (leftSwapBuffered && swappingEnabled)
            {
                Swap(-1);
                leftSwapBuffered = false;
            }
            else if (rightSwapBuffered && swappingEnabled)
            {
                Swap(1);
                rightSwapBuffered = false;
            }
            else if (main.ui.directSwapUI.enabled)
            {
                // Direct swap buttons and the joystick are read only while the direct swap UI is
                // enabled.
                if (input.GetButton("DirectSwapOne"))
                    DirectSwap(0, swappingEnabled);
                else if (input.GetButton("DirectSwapTwo"))
                    DirectSwap(1, swappingEnabled);
                else if (input.GetButton("DirectSwapThree"))
                    DirectSwap(2, swappingEnabled);
                else
                {
                    int joyStickDirection = MathHelper.DirectSwappingJoystick(input);
                    if (joyStickDirection >= 0)
                        DirectSwap(joyStickDirection, swappingEnabled);
                }
            }
        }

        private void DirectSwap(int charIndex, bool swappingEnabled)
        {
            // The highlight is shown even when swapping is disabled; the swap itself is not.
            main.ui.directSwapUI.Show(charIndex);
            if (!swappingEnabled)
                return;
            // The party turns the chosen slot into a direction, and 0 means no swap.
            int dir = party.DirectSwapDirection(charIndex);
            if (dir != 0)
            {
                Swap(dir);
            }
        }

        public void Swap(int dir)
        {
            // Swap player characters now, else wait until it's the player's turn
            if (main.IsPlayerTurnMenuShowing())
            {
                StartCoroutine(SwapCharacters(dir));
            }
            else
            {
                PlayerSwapInterruption playerSwapInterr = new PlayerSwapInterruption(dir);
                main.interruptionQueue.QueueInterruption(playerSwapInterr);
            }
        }

        public void SyncSwappingEnabled()
        {
            if (main.party.Chars.Count <= 1)
                return;

            // Passing true ignores an Interact press, so the bumpers don't flicker on the frame it
            // is pressed.
            Combat.UI.CombatUI.BumperVisibility bumperVis = SwappingEnabled(true) ? Combat.UI.CombatUI.BumperVisibility.Shown : Combat.UI.CombatUI.BumperVisibility.Inactive;
            main.ui.SetSwappingActive(bumperVis);
        }

        public IEnumerator SwapCharacters(int dir)
        {
            AnimationCurve smooth = CommonObjects.GetGlobal().curves.Get("easeout");
            int previousIndex = party.ActiveIndex();
            // The party reports how many rotation steps the swap took, and each step moves the
            // positions once.
            int shiftAmount = party.Swap(dir);
            int totalChars = party.Chars.Count;

            midTweenAnim = true;

            SwapWorldChars(previousIndex, party.ActiveIndex());
            main.ui.turnMenu.listControl.selectedContentID = 0;
            main.turnMenuAnim.SetTrigger("Swap");

            for (int i = 0; i < totalChars; i++)
                finalCharPositions[i] = main.chars[i].transform.parent.position;
            for (int i = 0; i < shiftAmount; i++)
            {
                for (int j = 0; j < totalChars; j++)
                    charPositions[j] = finalCharPositions[j];
                // Example with 3 characters and dir 1: character 0 takes character 2's spot,
                // character 1 takes character 0's, and character 2 takes character 1's.
                for (int j = 0; j < totalChars; j++)
                    finalCharPositions[j] = charPositions[(j - dir + totalChars) % totalChars];
            }
            for (int i = 0; i < totalChars; i++)
                Tween.Position(main.chars[i].transform.parent, finalCharPositions[i], playerSwapDuration, 0, smooth);

            // midTweenAnim is cleared only after the full tween duration has passed.
            yield return new WaitForSeconds(playerSwapDuration);

            midTweenAnim = false;
            main.ui.LoadPlayerStaveIcon(party.ActiveChar().articyChar, party.ActiveChar().GetClass());
        }

        private bool SwappingEnabled(bool ignoreButtonPress=false)
        {
            return main.state != State.DONE
                    && party.CountLivingChars() > 1
                    && (ignoreButtonPress || !input.GetButtonDown("Interact"))
                    && !midTweenAnim
                    && !Logging.GetComponent<Combat.UI.CombatCallForHelp>(main.ui.gameObject).IsShowing()
                    && (main.state == State.PAUSED || main.IsPlayerTurnMenuShowing());
        }

        private void SwapWorldChars(int originalIndex, int newIndex)
        {
            Animator originalAnim = main.chars[originalIndex].CombatAnimator;
            Animator nextAnim = main.chars[newIndex].CombatAnimator;
            // Weight 1 benches the outgoing character, and weight 0 brings the incoming one back.
            originalAnim.SetLayerWeight(originalAnim.GetLayerIndex("Benched"), 1);
            nextAnim.SetLayerWeight(nextAnim.GetLayerIndex("Benched"), 0);
            main.chars[originalIndex].WorldComb.SyncAllDamageNumbers();
            main.chars[newIndex].WorldComb.SyncAllDamageNumbers();
            main.chars[originalIndex].SyncShadowActive();
            main.chars[newIndex].SyncShadowActive();
        }
        #endregion
    }
}
