/*
 * Reads Rewired input for player 0 each frame and turns it into FieldPlayer calls for party swaps,
 * movement, the main menu and the field ability. Update runs these in a fixed order, so a swap is
 * handled before movement in the same frame.
 */
using Combat.UI;
using Field.UI;
using Global;
using PixelCrushers.DialogueSystem;
using Rewired;
using UnityEngine;

namespace Field
{
    [RequireComponent(typeof(FieldPlayer))]
    [RequireComponent(typeof(FieldAbilities))]
    public class FieldPlayerControl : MonoBehaviour
    {
        private Player input;
        private FieldPlayer player;
        private Core.Party party;

        private FieldAbilities abilities;

        [SerializeField] private MainMenuUI menu;
        [SerializeField] private DirectSwapUI directSwapUI;


        void Awake()
        {
            input = ReInput.players.GetPlayer(0);
            player = GetComponent<FieldPlayer>();
            party = CommonObjects.GetParty();

            abilities = GetComponent<FieldAbilities>();
        }

        void Update()
        {
            // Direct swap is offered only with three or more party members, and CheckSwap reads
            // its buttons only while this UI is active.
            directSwapUI.gameObject.SetActive(party.Chars.Count >= 3);

            CheckSwap();
            Movement();
            CheckMenu();
            CheckAbility();
        }

        private void CheckSwap()
        {
            // Left and right swaps take priority; direct-swap buttons and the joystick are checked
            // only when neither was pressed.
            if (input.GetButtonDown("SwapLeft"))
            {
                player.Swap(-1);
            }
            else if (input.GetButtonDown("SwapRight"))
            {
                player.Swap(1);
            }
            else if(directSwapUI.gameObject.activeInHierarchy)
            {
                if(input.GetButtonDown("DirectSwapOne"))
                {
                    DirectSwap(0);
                }
                else if(input.GetButtonDown("DirectSwapTwo"))
                {
                    DirectSwap(1);
                } 
                else if(input.GetButtonDown("DirectSwapThree"))
                {
                    DirectSwap(2);
                }
                else
                {
                    int pad = MathHelper.DirectSwappingJoystick(input);
                    // A negative value means no direct-swap direction is held.
                    if(pad >= 0)
                    {
                        DirectSwap(pad);
                    }
                }
            }
        }

        private void DirectSwap(int charIndex)
        {
            directSwapUI.Show(charIndex);
            // The UI shows the choice either way; a direction of 0 performs no swap.
            int dir = party.DirectSwapDirection(charIndex);
            if (dir != 0)
            {
                player.Swap(dir);
            }
        }

        private void Movement()
        {
            float horiz = input.GetAxisRaw("MoveHoriz");
            float vert = input.GetAxisRaw("MoveVert");

            // queue up movement
            Vector2 dir = new Vector2(horiz, vert).normalized;
            // Normalizing keeps diagonal speed equal to straight speed, so raw (1,1) becomes about
            // (0.707,0.707); zero input stays zero, which lets FieldEntity stop.
            player.Move(dir);
        }

        private void CheckMenu()
        {
            //Need to not interact when the dialogue pops up in case yesnomenu on interact
            if (input.GetButtonDown("MainMenu") && !input.GetButtonDown("Interact")  && !DialogueManager.isConversationActive
                && CommonObjects.GetFieldMain().mainMenuUI.gameObject.activeInHierarchy)
            {
                menu.PopUp();
            }
        }

        private void CheckAbility()
        {
            if (input.GetButtonDown("FieldAbility"))
            {
                abilities.Activate();
            }
        }
    }
}
