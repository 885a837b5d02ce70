/*
 * Exposes four Lua-callable counts of how many bus enemies are still alive, one count per enemy
 * group. Start registers each public counter with this component under a Lua name, and OnDestroy
 * removes the same four names, so the counters can only be called while this object exists. Each
 * counter passes its inspector list of variable names to BusEnemyRemainingCount, which reads
 * FieldEnemy.<name> from the dialogue variables.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field {
    public class BusCounts : MonoBehaviour {
        [SerializeField]
        private List<string> flauntVariableNames;
        [SerializeField]
        private List<string> harpleenVariableNames;
        [SerializeField]
        private List<string> ravestoneVariableNames;
        [SerializeField]
        private List<string> twinkleVariableNames;

        private void Start() {
            LuaHelper.Register("FlaunthaunterCount", this);
            LuaHelper.Register("HarpleenCount", this);
            LuaHelper.Register("RavestoneCount", this);
            LuaHelper.Register("TwinklesparkCount", this);
        }

        private void OnDestroy() {
            LuaHelper.Unregister("FlaunthaunterCount");
            LuaHelper.Unregister("HarpleenCount");
            LuaHelper.Unregister("RavestoneCount");
            LuaHelper.Unregister("TwinklesparkCount");
        }

        public int FlaunthaunterCount() {
            return (BusEnemyRemainingCount(flauntVariableNames));
        }
        public int HarpleenCount() {
            return (BusEnemyRemainingCount(harpleenVariableNames));
        }
        public int RavestoneCount() {
            return (BusEnemyRemainingCount(ravestoneVariableNames));
        }
        public int TwinklesparkCount() {
            return (BusEnemyRemainingCount(twinkleVariableNames));
        }

        /// <summary>
        /// Counts the names whose FieldEnemy.&lt;name&gt; variable does not read as true. For
        /// example, three names with one of them flagged true give 2, and an empty list gives 0.
        /// </summary>
        private int BusEnemyRemainingCount(List<string> vars) {
            var count = 0;
            foreach(var name in vars) {
                var enemyKilled = DialogueLua.GetVariable($"FieldEnemy.{name}");
                if(!enemyKilled.AsBool) {
                    count += 1;
                }
            }
            return count;
        }
    }
}
