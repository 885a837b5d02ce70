/*
 * Lets the player quit to the title screen by holding the MainMenu button while an exit animation
 * plays. Update runs a three-state machine: a press shows the container, holding until its
 * animation finishes quits, and letting go hides it. Letting go early keeps it showing until
 * holdMinimumTime has passed.
 */
using Rewired;
using UnityEngine;

namespace Combat
{
    public class ExitToTitle : MonoBehaviour
    {
        [SerializeField]
        Animator exitContainer;
        [SerializeField]
        [Tooltip("Waits at least this long before disappearing")]
        float holdMinimumTime;

        Player input;
        float holdTimer;
        State state;
        enum State
        {
            NotShowing, Exiting, Buffered
        }

        void Start()
        {
            input = ReInput.players.GetPlayer(0);
            holdTimer = 0f;
            state = State.NotShowing;
        }

        void Update()
        {
            switch (state)
            {
                case State.NotShowing:
                    if (input.GetButton("MainMenu"))
                    {
                        exitContainer.gameObject.SetActive(true);
                        state = State.Exiting;
                    }
                    break;
                case State.Exiting:
                    holdTimer += Time.deltaTime;
                    if (!input.GetButton("MainMenu"))
                    {
                        // A release before holdMinimumTime keeps the container up until the timer
                        // reaches it: with a 0.5 s minimum and release at 0.2 s, it hides 0.3 s
                        // later.
                        if (holdTimer < holdMinimumTime)
                            state = State.Buffered;
                        else
                            Clear();
                    }
                    else if (AnimatorHelper.IsAnimationFinished(exitContainer))
                    {
                        CommonObjects.GetGlobal().gameSaver.QuitToTitle();
                        Clear();
                    }
                    break;
                case State.Buffered:
                    holdTimer += Time.deltaTime;
                    if (holdTimer >= holdMinimumTime)
                        Clear();
                    break;
            }
        }

        /// <summary>
        /// Resets the timer and state and hides the container; also called after quitting so the
        /// next press starts fresh.
        /// </summary>
        public void Clear()
        {
            holdTimer = 0f;
            state = State.NotShowing;
            exitContainer.gameObject.SetActive(false);
        }
    }
}
