/*
 * Declares combat state enumerations and the hook structs used by enemy AI. EnemyEvents holds five
 * callbacks, and each one receives an EnemyAIParameters that pairs an Enemy with an
 * ActionInterruption.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Combat
{
    public enum DeathState
    {
        Alive,
        PreDeath,
        Dying,
        Dead
    }
    public enum TeamLuke { Player, Enemy }
    public enum State { ACTIVE, PAUSED, DONE }
    public enum ExitState { VICTORY, ESCAPED, GAMEOVER, STORY }

    public struct EnemyAIParameters
    {
        public ActionInterruption interr;
        public Enemy enemy;
    }

    public struct EnemyEvents
    {
        public System.Action<EnemyAIParameters> onInit;
        public System.Action<EnemyAIParameters> onEnemyTurn;
        public System.Action<EnemyAIParameters> onHit;
        public System.Action<EnemyAIParameters> onDeath;
        public System.Action<EnemyAIParameters> onPlayerTurn;
    }
}
