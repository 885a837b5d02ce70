/*
 * A fast travel target that pairs a map warp and a screenshot name with a dialogue database item,
 * looked up by areaEntityName in Awake.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace Field {
    public class FastTravelDestination : MonoBehaviour {
        [SerializeField]
        private string areaEntityName;

        public MapWarp warp;
        public string screenshotFilename;

        public Item AreaEntity { get; private set; }

        private void Awake() {
            AreaEntity = DialogueManager.MasterDatabase.GetItem(areaEntityName);
        }
    }
}
