/*
 * Controls a field enemy: its level from the dialogue database, a shockwave freeze timer, player
 * detection read from the AI animator's states, and which colliders are shown. Shockwave freezes
 * the enemy through Activate(false), and Update counts the freeze down before reactivating it.
 * While the timer runs, Activate leaves the AI animator and entity untouched, so other callers
 * cannot wake a frozen enemy.
 */
using Core;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field
{
    public class FieldEnemy : MonoBehaviour
    {
        [SerializeField]
        private Collider2D collision;
        [SerializeField]
        private Collider2D encounterTrigger;
        [SerializeField]
        private GameObject encounterObject;
        [SerializeField]
        private GameObject shockwaveEffect;
        [SerializeField]
        private GameObject exclamation;
        [SerializeField]
        private Animator AIAnimator;
        [SerializeField]
        private FieldEntity entity;
        [Tooltip("[Enemy] name in articy, used to look up level")]
        [SerializeField]
        private string enemyArticyName;

        private float shockwaveTimer;
        private AI.EnemyAggro enemyAggro;
        private int enemyLevel;

        private Party party;

        private void Awake() {
            shockwaveTimer = 0.0f;
            enemyAggro = GetComponentInChildren<AI.EnemyAggro>();
            party = CommonObjects.GetParty();
        }

        private void Start() {
            var article = DialogueManager.MasterDatabase.GetItem(enemyArticyName);
            if (article == null) {
                enemyLevel = 1;
                Debug.LogError($"FieldEnemy: Enemy articy name {enemyArticyName} not found.");
            }
            else {
                enemyLevel = article.LookupInt("Level");
            }
            var player = CommonObjects.GetFieldPlayer().collision;
            // Asks PhysicsPersist to ignore collisions between this enemy's body collider and the
            // player's collider.
            PhysicsPersist.IgnoreCollision(collision, player, true);
        }

        public void Shockwave(float time) {
            if (IsShockwaveActive()) {
                return;
            }
            ShowExclamation(false);
            // Order matters here. ActivateShockwave zeroes the timer so that its Activate(false)
            // can disable the AI animator and entity, and only after that is the freeze time set.
            ActivateShockwave(true);
            shockwaveTimer = time;
        }

        public bool IsShockwaveActive() {
            return (shockwaveTimer > 0.0f);
        }

        private void ActivateShockwave(bool enable) {
            shockwaveTimer = 0.0f;
            var field = CommonObjects.GetFieldMain();
            Activate(!enable);
            // Activate has just disabled this component, so it is re-enabled here to keep Update
            // counting the freeze down.
            enabled = true;
            shockwaveEffect.SetActive(enable);
        }

        public void ShowExclamation(bool show) {
            exclamation.SetActive(show);
        }

        public bool IsDetectingPlayer() {
            return (AIAnimator.GetCurrentAnimatorStateInfo(0).IsName("ReactiveMovement") || 
                    AIAnimator.GetCurrentAnimatorStateInfo(0).IsName("ReactivePause") || 
                    AIAnimator.GetCurrentAnimatorStateInfo(0).IsName("AggroPause"));
        }

        public void Appear(bool appear) {
            encounterTrigger.enabled = appear;
            collision.enabled = appear;
            enemyAggro.Active = appear;
            entity.shadow.SetActive(appear);
        }

        private void Update() {
            if(IsShockwaveActive()) {
                shockwaveTimer -= Time.deltaTime;
                if(shockwaveTimer <= 0.0f) {
                    ActivateShockwave(false);
                }
            }
        }

        public void Activate(bool enable) {
            enabled = enable;
            encounterObject.SetActive(false);
            if(!IsShockwaveActive()) {
                AIAnimator.enabled = enable;
                entity.Activate(enable);
            }
        }

        public void ReturnToPathIfChasing() {
            // Only the two chase states are ended this way; AggroPause still counts as detecting
            // in IsDetectingPlayer but is not ended here.
            if (AIAnimator.GetCurrentAnimatorStateInfo(0).IsName("ReactiveMovement") || AIAnimator.GetCurrentAnimatorStateInfo(0).IsName("ReactivePause")) {
                AIAnimator.SetTrigger("OutsideChaseRadius");
            }
        }

        public bool LevelShouldAggro() {
            // For example, party level 12 and enemy level 9 give 3, which aggroes only if the
            // threshold is above 3. A party below the enemy's level gives a negative difference.
            return (party.level - enemyLevel) < Consts.Field.FieldEnemyAggroLevelDifference;
        }
    }
}
