/*
 * Rewrites its text every frame with the string the Rewired controller mode builds for the named
 * action. A change in that result therefore shows on the next frame. The controller mode object is
 * taken once from the global object in Awake.
 */
using UnityEngine;
using Rewired;
using TMPro;


namespace Global.UI{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class UIGlyph : MonoBehaviour{
        [SerializeField] [Tooltip("Button action name from Rewired")] private string actionName = "Interact";

        private TextMeshProUGUI text;
        private RewiredControllerMode rewiredMode;

        void Awake(){
            text = GetComponent<TextMeshProUGUI>();
            rewiredMode = CommonObjects.GetGlobal().rewired;
        }

        void Update(){
            text.SetText(rewiredMode.GlyphBuild(actionName));
        }
    }
}
