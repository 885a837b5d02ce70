/*
 * Cycles a sky state between Moon and Stars on a random timer. The state is stored in a dialogue
 * variable and mirrored to an animator trigger. GetState reads the variable back, so a state
 * written elsewhere is picked up at the next switch; Pause stops the cycling by disabling Update.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;

namespace Field {
    public class CelestialAlignment : MonoBehaviour {

        public enum State {
            Moon,
            Stars,
            Lightning
        }

        [SerializeField]
        private string stateVariable;
        [SerializeField]
        private List<string> stateNames;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private float minDuration;
        [SerializeField]
        private float maxDuration;

        private float timer;
        private float duration;

        private void Awake() {
            // The int overload excludes its upper bound, so the starting state is Moon (0) or
            // Stars (1), never Lightning.
            var rand = Random.Range(0,2);
            SetStateAndTimer((State)rand);
        }

        private void SetStateAndTimer(State state) {
            timer = 0.0f;
            duration = Random.Range(minDuration, maxDuration);
            SetState(state);
        }

        public void SetState(State state) {
            DialogueLua.SetVariable(stateVariable, (int)state);
            // stateNames is indexed by the enum value, so it needs an entry for every state that
            // gets set; setting Lightning needs three entries.
            animator.SetTrigger(stateNames[(int)state]);
        }

        public State GetState() {
            var state = DialogueLua.GetVariable(stateVariable).AsInt;
            return ((State)state);
        }

        public void Pause(bool paused) {
            enabled = !paused;
        }

        private void Update() {
            timer += Time.deltaTime;
            if(timer >= duration) {
                // Any state other than Moon, Lightning included, flips to Moon.
                var state = GetState() == State.Moon ? State.Stars : State.Moon;
                SetStateAndTimer(state);
            }
        }
    }
}
