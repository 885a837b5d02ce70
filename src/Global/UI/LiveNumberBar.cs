/*
 * Animates a "value / max" readout with two sliders. SetDestination records the target, the max
 * and the direction of travel. Each Update moves current toward destination at a speed scaled by
 * max, clamps it when it passes, and calls Sync to redraw the text and both bars every frame.
 * While moving, the lower of current and destination drives the primary bar and the higher drives
 * the secondary bar, so the gap between them shows the pending change. ForceValue skips the
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Global.UI{
    public class LiveNumberBar : MonoBehaviour{
        [SerializeField] [Tooltip("Primary bar, ticks up if destination is higher, immediately sets if destination is lower")]
        private Slider bar;
        [SerializeField] [Tooltip("Secondary bar, immediately sets if destination is higher, ticks down if destination is lower")]
        private Slider secondaryBar;
        [SerializeField] private TextMeshProUGUI numText;
        [SerializeField] [Tooltip("Based on the value 100. Anything less will go slower, higher will go fasterto stay homogeneously the same visible speed")]
        private float sliderAnimatingSpeed;

        /// <summary>
        /// current is the displayed value being animated toward destination. direction is +1 or -1,
        /// from the sign of destination minus current when SetDestination last ran.
        /// </summary>
        private float current;
        private float destination;
        private float direction;
        private float max;
        //for some reason TMP gc allocates this. so we store text builder instead so it doesn't
        private System.Text.StringBuilder textBuilder;

        void Awake(){
            this.textBuilder = new System.Text.StringBuilder();
        }

        /// <summary>
        /// Jumps straight to the target; the next Sync draws both bars at destination.
        /// </summary>
        public void ForceValue(){
            current = destination;
        }

        public void SetDestination(float newDestination, float newMax){ ////newmax is used to show the maximum of the bar, but the housing script should keep track of Max
            destination = newDestination;
            max = newMax;
            // The direction is fixed here, so a target that changes needs a new SetDestination
            // call for movement to reverse.
            direction = Mathf.Sign(destination - current);
        }

        void Update(){
            if(current != destination){
                // The speed per second is sliderAnimatingSpeed percent of max, so bars with
                // different max values cross the same fraction of their width per second. For
                // example, speed 50 with max 200 moves 100 units per second. Unscaled time keeps
                // the bar moving even when the time scale is zero.
                float amountToChange = (sliderAnimatingSpeed * max) / 100f;
                current += direction * amountToChange * Time.unscaledDeltaTime;

                //check if overshot
                if(direction > 0f){
                    if(current >= destination)current = destination;
                }else if(direction < 0f){
                    if(current <= destination) current = destination;
                }
            }
            Sync();
        }
        void Sync(){
            // The reusable builder is reset rather than replaced each frame. Values are truncated
            // to integers: 42.7 of 100 shows "42 / 100".
            this.textBuilder.Length = 0;
            this.textBuilder.Concat((int)current);
            this.textBuilder.Append(" / ");
            this.textBuilder.Concat((int)max);
            this.numText.SetText(textBuilder);
            // Rising case: the primary bar shows the current value and the secondary bar already
            // shows the target. Falling case: the primary bar drops to the target at once and the
            // secondary bar trails down with current.
            if(destination > current){
                bar.value = bar.maxValue * (current / max);
                secondaryBar.value = secondaryBar.maxValue * (destination / max);
            }else if(destination < current){
                bar.value = bar.maxValue * (destination / max);
                secondaryBar.value = secondaryBar.maxValue * (current / max);
            }else{
                bar.value = bar.maxValue * (current / max);
                secondaryBar.value = secondaryBar.maxValue * (current / max);
            }
        }
    }
}
