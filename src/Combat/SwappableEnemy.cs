using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Combat
{
    // Script required on any object that might take the place of a combatant
    public class SwappableEnemy : MonoBehaviour
    {
        [SerializeField] string enemyArticyName;
        public Item EnemyItem { get; private set; }
        public Enemy ParentEnemy { get; private set; }
        public WorldCombatant parentCombatant;
        private WorldCombatant worldComb;

        public void Init()
        {
            // parentCombatant must be assigned before Init is called.
            ParentEnemy = parentCombatant.GetComponent<Enemy>();
            EnemyItem = DialogueManager.MasterDatabase.GetItem(enemyArticyName);
            // Make sure we always have the right reference
            worldComb = GetComponent<WorldCombatant>();
            worldComb.CombatantRef = parentCombatant.CombatantRef;
        }
    }
}
