using UnityEngine;

namespace Combat {
    /// <summary>
    /// Garbage class to hardcode prefab overrides in combat, as we're not allowed to use UnityEvents in combat.
    /// </summary>
    public class CombatCutscenes : MonoBehaviour {
        /// <summary>
        /// Each field is a prefab assigned in the Inspector and read by combat code for the
        /// matching outcome: winning, fleeing, losing or leaving.
        /// </summary>
        public GameObject victoryCutscene;
        public GameObject runCutscene;
        public GameObject gameOverCutscene;
        public GameObject exitCutscene;
        public GameObject exitCombatPreFade;
    }
}
