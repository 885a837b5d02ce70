/*
 * Builds player behaviour on FieldEntity: it feeds movement at the current speed, keeps the
 * animator controller matched to the party's active character, and handles dashing with fading
 * afterimage clones, invisibility and blinking by sprite alpha, and cutscene group moves. Party
 * swaps reach PostSwap through a listener registered only while enabled. FlagMovement is the
 * single switch for input, vitals, usable selector, trigger collider, abilities and enemy
 * bounding, and EnableControl and DisableControl wrap it. Cutscene copies are indexed by
 * characterIndex.
 */
using Core;
using Global;
using Pixelplacement;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Field
{
    [RequireComponent(typeof(FieldEntity))]
    public class FieldPlayer : MonoBehaviour
    {
        [SerializeField] private float speed;

        [SerializeField] private GameObject fieldVitals;

        /// <summary>
        /// One FieldEntity per character, indexed by characterIndex, used for cutscene group moves.
        /// </summary>
        [SerializeField] private List<FieldEntity> cutscenePlayers;

        [SerializeField] private GameObject usableSelector;

        [SerializeField] private float slinkAlphaValue;

        [Tooltip("How many seconds to wait in between each individual blink (on or off)")]
        [SerializeField] private float blinkTime;

        [SerializeField] private Transform trailParent;
        [SerializeField] private GameObject trailPrefab;
        
        [Tooltip("How many seconds to wait before spawning a new trail clone. (lower = faster)")]
        [SerializeField] private float trailTime;
        [Tooltip("Trail clone fadeout duration (starting point, tapers down to 0)")]
        [SerializeField] private float trailFadeOutTime;
        [SerializeField] private float trailBaseOpacity;

        [SerializeField] private Collider2D playerEnemyBounding;

        /// <summary>
        /// While true, playerEnemyBounding stays off even when control is re-enabled.
        /// </summary>
        public bool Invisible { get; private set; }

        public Collider2D indoorCollider;

        public Collider2D collision;

        public FieldEntity entity;

        public FieldAbilities abilities;

        public float NormalSpeed { get { return speed; } }

        public FieldPlayerControl Control { get; private set; }


        private Collider2D triggerCollision;

        private bool dashing;

        private bool blinking;
        private bool blinkSolid;
        private float blinkTimer;

        /// <summary>
        /// Last non-zero move direction, starting right, so a dash always has a direction.
        /// </summary>
        private Vector2 lastDirection;

        private float trailTimer;

        /// <summary>
        /// Fade duration handed to new trail clones; ShowTrail tweens it down to 0.
        /// </summary>
        private float trailFadeOutTimer;

        private Party party;

        /// <summary>
        /// Either speed or speed times the dash multiplier; passed to the entity on each Move.
        /// </summary>
        private float currentSpeed;

        /// <summary>
        /// Layer saved by HidePlayer for ShowPlayer; it is 0 if ShowPlayer runs first.
        /// </summary>
        private int prevLayer;
        
        private void Awake()
        {
            Control = GetComponent<FieldPlayerControl>();
            triggerCollision = GetComponent<Collider2D>();
            currentSpeed = speed;
            Invisible = false;

            blinking = false;
            blinkSolid = false;
            blinkTimer = 0;

            dashing = false;
            trailTimer = 0;

            lastDirection = Vector2.right;

            party = CommonObjects.GetParty();
        }

        void Start()
        {
            SetCharacterAnimator();
            SetCutsceneCharAnimators();

            ResetAbility();
        }

        void OnEnable()
        {
            party.postSwapListeners.Add(PostSwap);
        }

        void OnDisable()
        {
            party.postSwapListeners.Remove(PostSwap);
        }

        void Update()
        {
            if (dashing)
            {
                UpdateTrail();
            }
            if (blinking)
            {
                UpdateBlinking();
            }
        }

        public void Swap(int dir)
        {
            party.Swap(dir);
        }

        private void PostSwap()
        {
            // Saving before and restoring after the controller change keeps the state and
            // normalized time, so the new character continues the same animation.
            entity.SaveAnimation();
            SetCharacterAnimator();
            entity.RestoreAnimation();

            ResetAbility();
        }

        public void ResetAbility()
        {
            abilities.DisplayAbility();
        }

        public void Move(Vector2 direction)
        {
            entity.Move(direction, currentSpeed);

            if(direction != Vector2.zero)
            {
                lastDirection = direction;
            }
        }

        public void SetCharacterAnimator()
        {
            entity.animator.runtimeAnimatorController = party.ActiveChar().GetCurrentFieldAnim();
        }

        public void SetCutsceneCharAnimators()
        {
            for (int i = 0; i < party.allChars.Count; ++i)
            {
                cutscenePlayers[i].animator.runtimeAnimatorController = party.allChars[i].GetCurrentFieldAnim();
            }
        }

        public void FlagMovement(bool enable)
        {
            Control.enabled = enable;
            entity.StopMoving();
            fieldVitals.SetActive(enable);

            Logging.GetComponent<Collider2D>(usableSelector).enabled = enable;

            triggerCollision.enabled = enable;

            abilities.enabled = enable;

            // Enemy bounding returns only if the player is not invisible.
            playerEnemyBounding.enabled = enable && !Invisible;

            if(!enable)
            {
                // The selector highlight is hidden on disable only; enabling does not show it
                // here.
                Logging.GetComponent<UsableEvents>(usableSelector).selector.SetActive(enable);
            }
        }

        public void EnableControl()
        {
            usableSelector.SetActive(true);
            CommonObjects.EnableSmoothCameraFollow(true);
            collision.enabled = true;
            FlagMovement(true);
        }

        public void EnableControlEnemyOff()
        {
            EnableControl();
            // Must run after EnableControl, because FlagMovement turns the bounding back on.
            playerEnemyBounding.enabled = false;
        }

        public void DisableControl()
        {
            usableSelector.SetActive(false);
            collision.enabled = false;

            abilities.ClearAllAbilities();

            FlagMovement(false);
        }

        private void UpdateTrail()
        {
            trailTimer += Time.deltaTime;

            if (trailTimer >= trailTime)
            {
                // Subtracting rather than zeroing carries the remainder, so spacing stays even
                // across frame rates; trailTime 0.1 with 0.016 s frames spawns on the seventh
                // frame and carries 0.012.
                trailTimer -= trailTime;

                var trailClone = Instantiate(trailPrefab, trailParent);
                // Each clone copies the sprite's sorting, position and rotation plus this object's
                // scale, and SpriteMimic is given the sprite to copy.
                trailClone.GetComponent<SpriteRenderer>().sortingLayerID = entity.sprite.sortingLayerID;
                trailClone.GetComponent<SpriteRenderer>().sortingOrder = entity.sprite.sortingOrder;
                trailClone.GetComponent<SpriteMimic>().SetMimic(entity.sprite);
                trailClone.transform.position = entity.sprite.transform.position;
                trailClone.transform.rotation = entity.sprite.transform.rotation;
                trailClone.transform.localScale = this.transform.localScale;

                // Fades the clone from trailBaseOpacity to 0 over the current trailFadeOutTimer
                // and destroys it when the tween completes.
                Tween.Value(trailBaseOpacity, 0, (newVal) =>
                {
                    SpriteGroup.SetAlpha(trailClone.GetComponent<SpriteRenderer>(), newVal);
                }, trailFadeOutTimer, 0, null, Tween.LoopType.None, null, () =>
                {
                    Destroy(trailClone);
                });
            }
        }

        public void StartDashing(float multiplier)
        {
            currentSpeed = speed * multiplier;
            // Input control is turned off so per-frame input does not replace the dash direction;
            // StopDashing does not turn it back on.
            Control.enabled = false;
            dashing = true;
            // Uses lastDirection, so a dash started while standing still goes the way the player
            // last moved.
            Move(lastDirection);
            ShowTrail();
        }

        public void StopDashing()
        {
            currentSpeed = speed;
            dashing = false;
            trailTimer = 0.0f;
        }

        public bool IsDashing()
        {
            return dashing;
        }

        private void ShowTrail()
        {
            trailFadeOutTimer = trailFadeOutTime;
            // Shrinks the clone fade duration from trailFadeOutTime to 0 over 0.5 s, so clones
            // made later in a dash fade faster.
            Tween.Value(trailFadeOutTime, 0, (newVal) =>
            {
                trailFadeOutTimer = newVal;
            }, 0.5f, 0f, null, Tween.LoopType.None, null, null);
        }

        public void SetShockwave(bool enable)
        {
            Move(Vector2.zero);

            // Only the character with characterIndex 1 gets the Shockwave flag; others only stop.
            if (party.ActiveChar().characterIndex == 1)
            {
                entity.animator.SetBool("Shockwave", enable);
            }
        }

        public void SetInvisible(bool invis)
        {
            SetInvisibleNoGraphics(invis);

            float alpha = invis ? slinkAlphaValue : 1.0f;
            SpriteGroup.SetAlpha(entity.sprite, alpha);
            // The material color is set from the sprite color so both carry the new alpha.
            entity.sprite.material.color = entity.sprite.color;
        }

        public void SetInvisibleNoGraphics(bool invis)
        {
            Invisible = invis;
            playerEnemyBounding.enabled = !invis;
        }

        public IEnumerator BlinkAfterWait(float start)
        {
            yield return new WaitForSeconds(start);
            SetBlink(true);
        }

        public void SetBlink(bool blink)
        {
            // Resets to full opacity on start and stop, so blinking begins from solid and stopping
            // never leaves the sprite faded.
            SpriteGroup.SetAlpha(entity.sprite, 1.0f);
            entity.sprite.material.color = entity.sprite.color;

            blinking = blink;

            blinkSolid = false;
            blinkTimer = 0;
        }

        private void UpdateBlinking()
        {
            blinkTimer += Time.deltaTime;
            if(blinkTimer >= blinkTime)
            {
                blinkTimer -= blinkTime;

                // blinkSolid starts false, so the first toggle after blinkTime sets
                // slinkAlphaValue and the next sets full alpha, alternating every blinkTime
                // seconds.
                SpriteGroup.SetAlpha(entity.sprite, blinkSolid ? 1.0f : slinkAlphaValue);
                entity.sprite.material.color = entity.sprite.color;

                blinkSolid = !blinkSolid;
            }
        }

        public void HidePlayer()
        {
            prevLayer = gameObject.layer;
            // Moves the player and every child to the Dummy layer, keeping the original layer for
            // ShowPlayer.
            GameObjectHelper.SetLayerChildren(gameObject, "Dummy");
        }

        public void ShowPlayer()
        {
            GameObjectHelper.SetLayerChildren(gameObject, prevLayer);
        }
        
        public void GroupOut(List<string> destinations, string time)
        {
            HidePlayer();
            foreach (var casual in cutscenePlayers)
            {
                // Cutscene copies take the player's former layer and sorting layer so they draw as
                // the player did.
                GameObjectHelper.SetLayerChildren(casual.gameObject, prevLayer);
                casual.sprite.sortingLayerID = entity.sprite.sortingLayerID;
            }

            for (int i = 0; i < party.Chars.Count; ++i)
            {
                // Party slot i picks its copy by characterIndex while destinations is read by
                // slot, so destinations needs an entry for each party member.
                var casual = cutscenePlayers[party.Chars[i].characterIndex];

                var go = casual.gameObject;
                go.SetActive(true);
                go.transform.position = gameObject.transform.position;

                var dest = destinations[i];
                // An empty destination leaves that copy standing at the player's position.
                if (!string.IsNullOrEmpty(dest))
                {
                    // Builds a Dialogue System sequence command MoveObjectTo(destination,
                    // objectName, time).
                    DialogueManager.PlaySequence("MoveObjectTo(" + dest +
                        "," + go.name +
                        "," + time + ");");
                }
            }
        }

        public void GroupIn(string time)
        {
            foreach(var partyChar in party.Chars)
            {
                GameObject go = cutscenePlayers[partyChar.characterIndex].gameObject;
                // Passes the player object, each member's copy and the time to
                // GameObjectHelper.MoveObjectTo.
                GameObjectHelper.MoveObjectTo(gameObject, go, time);
            }
        }

        public void PostGroupIn()
        {
            // Restores the layer HidePlayer saved, then stops and hides each party member's copy.
            ShowPlayer();

            foreach (var partyChar in party.Chars)
            {
                var casual = cutscenePlayers[partyChar.characterIndex];
                casual.StopMoving();
                casual.gameObject.SetActive(false);
            }
        }

        public void ResetCutsceneChars()
        {
            foreach (var partyChar in party.Chars)
            {
                // Only copies of current party members are stopped.
                cutscenePlayers[partyChar.characterIndex].StopMoving();
            }
        }
    }
}
