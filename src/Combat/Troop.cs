using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Combat
{
    public class Troop : MonoBehaviour
    {
        [Header("Settings")]
        public bool allowRunning = true;
        public bool playersRunInOnEnter = true;
        public bool enemiesRunInOnEnter = true;
        public bool invincibilityAfterBattle = true;
        public CombatCutscenes cutscenes;
    }
}
