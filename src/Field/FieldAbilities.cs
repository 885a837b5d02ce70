/*
 * Runs the active party character's field ability and the cooldown shared by all abilities.
 * Activate picks an effect by character index, starts that effect's coroutine, and starts
 * StartCooldownAfterDuration, which keeps abilityActive set for the effect's duration and only
 * then loads the cooldown. Update counts the cooldown down and drives both the cooldown display
 * and the ability name's "Active" flag. Post-combat invincibility reuses cooldownTimer and
 * totalCooldown, so it also blocks Activate while it runs. ClearAllAbilities stops every coroutine
 * and resets the player and the icons to their neutral state.
 */
using UnityEngine;
using Core;
using Field.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using static Consts.Core;
using PixelCrushers.DialogueSystem;
using Global.UI;


namespace Field {
    [RequireComponent(typeof(FieldPlayer))]
    public class FieldAbilities : MonoBehaviour {

        [SerializeField]
        private float madDashDuration;
        [SerializeField]
        private float madDashCooldown;
        [SerializeField]
        private float madDashSpeedIncrease;
        [SerializeField]
        private string madDashFMOD;

        [Tooltip("How long Ian stays in the shockwave pose for")]
        [SerializeField]
        private float shockwaveDuration;
        [SerializeField]
        private float shockwaveCooldown;
        [Tooltip("Shockwave applies to all enemies within this distance from the player.")]
        [SerializeField]
        private float shockwaveRadius;
        [Tooltip("Time for an enemy to stay frozen during Shockwave.")]
        [SerializeField]
        private float shockwaveEnemyTime;

        [Tooltip("How many seconds to wait before blinking starts during Slink On By")]
        [SerializeField]
        private float blinkStartTime;
        [Tooltip("How long Briff stays slinked for")]
        [SerializeField]
        private float slinkDuration;
        [Tooltip("Duration of graphic blinking for Slink On By failure condition")]
        [SerializeField]
        private float slinkFailureDuration;
        [Tooltip("Cooldown (after blinking) for Slink On By success condition")]
        [SerializeField]
        private float slinkCooldown;
        [Tooltip("Cooldown (after blinking) for Slink On By failure condition")]
        [SerializeField]
        private float slinkFailureCooldown;
        [Tooltip("Sound effect for success condition")]
        [SerializeField]
        private string slinkFMOD;
        [Tooltip("Sound effect for Slink On By failure condition")]
        [SerializeField]
        private string slinkFailureFMODNick;
        [Tooltip("Slink On By icon object to turn on when the ability activates, for the success case")]
        [SerializeField]
        private GameObject slinkIcon;
        [Tooltip("Slink On By icon object to turn on when the ability FAILS because of enemy detection")]
        [SerializeField]
        private GameObject slinkIconFail;

        [SerializeField]
        private float postCombatRunDuration;
        [SerializeField]
        private float postCombatVictoryDuration;

        /// <summary>
        /// Set by other code before ActivatePostCombat runs; Awake defaults it to VICTORY.
        /// </summary>
        public Combat.ExitState exitState { get; set; }

        private Party party;
        private FieldPlayer player;
        private FieldAbilitiesUI ui;
        private float cooldownTimer;
        /// <summary>
        /// Full length of the current cooldown, used as the divisor in Update. Every place that
        /// makes cooldownTimer positive sets this to the same value, so the shown percentage starts
        /// at 0.
        /// </summary>
        private float totalCooldown;
        private bool abilityActive;

        private void Awake() {
            player = GetComponent<FieldPlayer>();
            var field = CommonObjects.GetFieldMain();
            ui = field.fieldAbilitiesUI;
            cooldownTimer = 0.0f;
            totalCooldown = 1.0f;
            abilityActive = false;
            party = CommonObjects.GetParty();
            exitState = Combat.ExitState.VICTORY;
        }

        public void Activate() {
            if (!CanUse()) {
                return;
            }
            // The Mad Dash values are the defaults, so a character index not matched below starts
            // no effect but still locks the ability for madDashDuration and then madDashCooldown.
            var duration = madDashDuration;
            var cooldown = madDashCooldown;
            switch ((PartyCharacterIndex)party.ActiveChar().characterIndex)
            {
                case PartyCharacterIndex.Faye:
                    {
                        duration = madDashDuration;
                        cooldown = madDashCooldown;
                        var soundEvents = CommonObjects.GetFMODSoundEvents();
                        soundEvents.PlayEvent(madDashFMOD);
                    }
                    StartCoroutine(ApplyMadDash(madDashSpeedIncrease, duration));
                    break;
                case PartyCharacterIndex.Ian:
                    {
                        duration = shockwaveDuration;
                        cooldown = shockwaveCooldown;
                    }
                    StartCoroutine(ApplyShockwave(duration));
                    break;
                case PartyCharacterIndex.Briff:
                    {
                        duration = slinkDuration;
                        cooldown = slinkCooldown;
                        var field = CommonObjects.GetFieldMain();
                        // Enemy detection is checked only once, at activation. If any enemy is
                        // detecting the player, the ability fails and uses the failure duration,
                        // cooldown, sound and blink instead of invisibility.
                        if (field.AnyEnemyDetectingPlayer()) {
                            duration = slinkFailureDuration;
                            cooldown = slinkFailureCooldown;
                            var soundEvents = CommonObjects.GetFMODSoundEvents();
                            soundEvents.PlayEvent(slinkFailureFMODNick);
                            StartCoroutine(ApplySlinkFailure(duration));
                        }
                        else {
                            var soundEvents = CommonObjects.GetFMODSoundEvents();
                            soundEvents.PlayEvent(slinkFMOD);
                            StartCoroutine(ApplySlink(duration));
                        }
                    }
                    break;
            }
            // Runs alongside the effect coroutine started above; both wait the same duration.
            StartCoroutine(StartCooldownAfterDuration(duration, cooldown));
        }

        /// <summary>
        /// For example, with duration 2 and cooldown 5, Activate is refused for 2 seconds while
        /// abilityActive is true, then for 5 more seconds while Update counts cooldownTimer down.
        /// </summary>
        private IEnumerator StartCooldownAfterDuration(float duration, float cooldown) {
            abilityActive = true;
            yield return new WaitForSeconds(duration);
            abilityActive = false;
            cooldownTimer = cooldown;
            totalCooldown = cooldown;
        }

        public void DisplayAbility() {
            // Shows the active character's FieldAbilityName field in the ability UI.
            UIHelper.SetText(ui.nameText, party.ActiveChar().articyChar.LookupValue("FieldAbilityName"));
        }

        private bool CanUse() {
            return (!abilityActive && cooldownTimer <= 0.0f);
        }

        private void Update() {
            // For example, totalCooldown 4 and cooldownTimer 1 give (1 - 0.25) * 100 = 75 percent.
            if (cooldownTimer > 0.0f) {
                cooldownTimer -= Time.deltaTime;
                var percent = (1.0f - (cooldownTimer / totalCooldown)) * 100.0f;
                ui.ShowCooldown(percent);
            }
            else {
                ui.HideCooldown();
            }
            // The name container's "Active" animator bool is only updated while the container is
            // shown.
            if(ui.nameContainer.isActiveAndEnabled) {
                ui.nameContainer.SetBool("Active", CanUse());
            }
        }

        IEnumerator ApplyMadDash(float speedIncrease, float duration) {
            player.StartDashing(speedIncrease);
            yield return new WaitForSeconds(duration);
            player.StopDashing();
            player.Control.enabled = true;
        }

        IEnumerator ApplySlink(float duration) {
            player.SetInvisible(true);
            slinkIcon.SetActive(true);
            // Blinking starts blinkStartTime seconds into the slink, in a separate coroutine on
            // this component; the end of the slink turns blinking off.
            StartCoroutine(player.BlinkAfterWait(blinkStartTime));
            yield return new WaitForSeconds(duration);
            player.SetInvisible(false);
            slinkIcon.SetActive(false);
            player.SetBlink(false);
        }

        IEnumerator ApplySlinkFailure(float duration) {
            player.SetBlink(true);
            slinkIconFail.SetActive(true);
            yield return new WaitForSeconds(duration);
            player.SetBlink(false);
            slinkIconFail.SetActive(false);
        }

        /// <summary>
        /// Post-combat invincibility sets the cooldown fields itself, so Update shows the duration
        /// as a cooldown and CanUse stays false. At the end it forces cooldownTimer to 0, so the
        /// cooldown ends together with the invincibility.
        /// </summary>
        IEnumerator ApplyPostCombat(float duration) {
            totalCooldown = duration;
            cooldownTimer = duration;
            player.SetBlink(true);
            player.SetInvisible(true);
            yield return new WaitForSeconds(duration);
            player.SetBlink(false);
            player.SetInvisible(false);
            cooldownTimer = 0.0f;
        }

        IEnumerator ApplyShockwave(float duration) {
            Vector3 pos = player.transform.position;
            var hits = new List<RaycastHit2D>();
            // A cast with a zero direction only reports colliders that overlap the circle at the
            // player's position. The unfiltered contact filter includes colliders on all layers.
            var numHits = Physics2D.CircleCast(new Vector2(pos.x, pos.y), shockwaveRadius, Vector2.zero, new ContactFilter2D().NoFilter(), hits);
            for (int i = 0; i < numHits; i++) {
                var colliderTransform = hits[i].collider.transform.parent;
                // Enemies are found through the hit collider's parent, which must be tagged
                // EnemyEncounter and be on the player's layer. Otherwise, a collider tagged
                // Shockwave has its dialogue trigger enabled.
                if (colliderTransform != null && colliderTransform.CompareTag("EnemyEncounter") && colliderTransform.gameObject.layer == player.gameObject.layer) {
                    var enemy = Logging.GetComponent<FieldEnemy>(colliderTransform.gameObject);
                    enemy.Shockwave(shockwaveEnemyTime);
                }
                else if (hits[i].collider.CompareTag("Shockwave")) {
                    var dialogueTrigger = Logging.GetComponent<DialogueSystemTrigger>(hits[i].collider.gameObject);
                    dialogueTrigger.enabled = true;
                }
            }
            player.SetShockwave(true);
            // Player control stays off for the whole shockwave pose and comes back when it ends.
            player.Control.enabled = false;
            yield return new WaitForSeconds(duration);
            player.SetShockwave(false);
            player.Control.enabled = true;
        }

        public void ClearAllAbilities() {
            // Stopping the coroutines skips the cleanup that runs after their waits, so every
            // effect they would undo is reset here by hand.
            StopAllCoroutines();
            abilityActive = false;
            cooldownTimer = 0.0f;
            totalCooldown = 1.0f;
            ui.HideCooldown();
            player.SetInvisible(false);
            player.StopDashing();
            player.SetShockwave(false);
            player.SetBlink(false);
            slinkIcon.SetActive(false);
            slinkIconFail.SetActive(false);
        }

        public void ActivatePostCombat() {
            // Only troops marked for invincibility after battle grant it. The length depends on
            // exitState, and any other exit state grants none.
            if(CommonObjects.GetFieldCombatBridge().CurrentTroop.invincibilityAfterBattle) {
                switch (exitState) {
                    case Combat.ExitState.VICTORY:
                        StartCoroutine(ApplyPostCombat(postCombatVictoryDuration));
                        break;
                    case Combat.ExitState.ESCAPED:
                        StartCoroutine(ApplyPostCombat(postCombatRunDuration));
                        break;
                }
            }
        }

        /// <summary>
        /// Editor gizmo showing the shockwave radius around the player.
        /// </summary>
        private void OnDrawGizmos() {
            Gizmos.color = Color.blue;
            var pos = transform.position;
            var radius = shockwaveRadius;
            Gizmos.DrawWireSphere(pos, radius);
        }
    }
}
