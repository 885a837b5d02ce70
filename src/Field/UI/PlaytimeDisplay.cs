/*
 * Shows the global play timer's formatted time, rewriting the text every frame.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using Global;
namespace Field.UI {
    
    public class PlaytimeDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI timeValue = null;

        PlayTimer playTimer;
        private void Awake() {
            // The timer is fetched once from the shared global object.
            playTimer = CommonObjects.GetGlobal().playTimer;
        }

        // Update is called once per frame
        private void Update() {
            timeValue.SetText(playTimer.GetPlaytimeString(true));
        }
    }
}
