/*
 * Runs a vanish, teleport and reappear sequence for an enemy, advancing one step per Update call.
 * Init must be called before each warp to reset the state and set the target. Update moves through
 * START, VANISHING, INVISIBLE, APPEARING and END, and returns false once END is reached. Both the
 * vanish and appear steps wait for the enemy's animator to finish its clip.
 */
using Pathfinding;
using UnityEngine;

namespace Field.AI
{
    public class Warping
    {
        private enum State
        {
            START,
            VANISHING,
            INVISIBLE,
            APPEARING,
            END
        }

        private State state;
        private float timer;

        private float invisibleTime;

        private FieldEnemy parentEnemy;
        private Animator parentAnim;

        private Vector3 randomPosition;

        public Warping(float invis, FieldEnemy enemy, Animator anim)
        {
            parentEnemy = enemy;
            parentAnim = anim;
            invisibleTime = invis;
            state = State.START;
            timer = 0f;
        }

        public void Init(Vector3 pos)
        {
            state = State.START;
            timer = 0f;
            randomPosition = pos;
        }

        /// <summary>
        /// returns true if the warp is not done yet
        /// </summary>
        public bool Update()
        {
            switch (state)
            {
                case State.START:
                    parentEnemy.Appear(false);
                    // The position jump happens only after this clip finishes, while the enemy is
                    // still out of view.
                    parentAnim.Play("Vanish");
                    state = State.VANISHING;
                    break;
                case State.VANISHING:
                    if (AnimatorHelper.IsAnimationFinished(parentAnim))
                    {
                        parentEnemy.transform.position = randomPosition;
                        state = State.INVISIBLE;
                        timer = invisibleTime;
                    }
                    break;
                case State.INVISIBLE:
                    // For example, invisibleTime 0.5 at 60 frames per second ends after about 30
                    // frames.
                    timer -= Time.deltaTime;
                    if (timer <= 0f)
                    {
                        timer = 0f;
                        state = State.APPEARING;
                        parentAnim.Play("Appear");
                    }
                    break;
                case State.APPEARING:
                    if (AnimatorHelper.IsAnimationFinished(parentAnim))
                    {
                        parentEnemy.Appear(true);
                        state = State.END;
                    }
                    break;
            }
            // In END, Update does nothing and keeps returning false until Init is called again.
            return state != State.END;
        }
    }
}
