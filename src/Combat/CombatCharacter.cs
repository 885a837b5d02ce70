/*
 * Sets up a party member's combat presence from its PartyCharacter, using Animator layer weights
 * for the benched, paralyzed, critical-health and performance states and keeping the shadow in
 * step with them. Init must run first, since the other methods read the components and character
 * it stores. Paralysis also queues an immediate player-swap interruption in combat.
 */
using System;
using UnityEngine;
using Core;
using UnityEngine.Serialization;
using PixelCrushers.DialogueSystem;

namespace Combat {
    [RequireComponent(typeof(WorldCombatant))]    
    public class CombatCharacter : MonoBehaviour {
        public WorldCombatant WorldComb { get; private set; }
        public Animator CombatAnimator { get; private set; }
        public PartyCharacter PartyChar { get; private set; }
        public string BeatFMODString { get; private set; }
        
        /// <summary>
        /// Stays at Int32.MaxValue until Init copies the character index into it.
        /// </summary>
        [NonSerialized] public int order = Int32.MaxValue;
        
        [SerializeField] private bool benchedInitially;
        [SerializeField] private SpriteRenderer vinylBeatPortrait;
        [SerializeField] private GameObject paralyzeEffect;
        [SerializeField] private GameObject shadow;
        public GameObject bassQuakeEffect;
        
        public void Init(PartyCharacter pChar) {
            WorldComb = this.GetComponent<WorldCombatant>();
            CombatAnimator = this.GetComponent<Animator>();
            PartyChar = pChar;
            this.order = PartyChar.characterIndex;
            
            this.CombatAnimator.runtimeAnimatorController = PartyChar.GetCurrentCombatAnim();
            
            // due to the CharacterBoxAppear cutscene being a statement, the characterbox cutscenes will do funny things if our visibility
            // isn't toggled here - they'd be exited straight away or exit near the end of the combat.
            this.gameObject.SetActive(true);
            
            this.WorldComb.CombatantRef = PartyChar.CombatantRef;
            this.CombatAnimator.SetLayerWeight(CombatAnimator.GetLayerIndex("Benched"), this.benchedInitially ? 1f : 0f);
            
            SyncShadowActive();
        }

        public void Paralyze(bool paralyze) {
            // Returning early when the state already matches keeps repeated calls from queueing
            // extra swap interruptions.
            if (this.PartyChar.Paralyzed == paralyze) {
                return;
            }
            this.PartyChar.Paralyzed = paralyze;
            this.CombatAnimator.SetLayerWeight(CombatAnimator.GetLayerIndex("Paralyzed"), paralyze ? 1f : 0f);
            this.paralyzeEffect.SetActive(paralyze);

            if (paralyze) {
                CommonObjects.GetCombatMain().interruptionQueue.QueueImmediateInterruption(new PlayerSwapInterruption(1));
            }
        }

        /// <summary>
        /// The shadow shows when the Performance layer is at full weight or the Benched layer is
        /// off, so a benched character has no shadow unless performing.
        /// </summary>
        public void SyncShadowActive() {
            this.shadow.SetActive(this.CombatAnimator.GetLayerWeight(CombatAnimator.GetLayerIndex("Performance")) >= 1f || this.CombatAnimator.GetLayerWeight(CombatAnimator.GetLayerIndex("Benched")) <= 0f);
        }

        public void SyncCriticalHealth() {
            CombatAnimator.SetLayerWeight(CombatAnimator.GetLayerIndex("CriticalHealth"), WorldComb.CombatantRef.IsCriticalHealth() ? 1f : 0f);
        }

        public int DistanceFrom(PartyCharacter ch) {
            var total = CommonObjects.GetParty().Chars.Count;
            
            // Counts steps from the given character to this one, wrapping around the party; adding
            // total keeps the left side non-negative. For example, with 4 members, order 1 and
            // index 3: (1 - 3 + 4) % 4 = 2.
            return (this.order - ch.characterIndex + total) % total;
        }

        /// <summary>
        /// Uses the beat item's EnemySlot to pick the stave portrait sprite, and keeps the beat's
        /// BeatFMOD value.
        /// </summary>
        public void LoadBeatStuff(Item beat) {
            var beatEnemy = DialogueManager.MasterDatabase.GetSlot(beat, "EnemySlot");
            this.vinylBeatPortrait.sprite = CommonObjects.GetGlobalSprite(beatEnemy, "StavePortrait");
            this.BeatFMODString = beat.LookupValue("BeatFMOD");
        }
    }
}
