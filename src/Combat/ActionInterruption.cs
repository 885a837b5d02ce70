/*
 * Runs one combat action as a queued interruption. WaitForInterruption skips the action when
 * ShouldCancel holds. Otherwise it runs PreAction, waits for EndInterruption, then runs
 * PostAction. PreAction announces the action, may swap it for its fail action, picks targets,
 * starts animations and pays hype and stock. PostAction collects follow-up interruptions in
 * postInterruptions and pushes them to the front of the queue. A chain hands copies of its dead
 * and hit lists and hasExecuted flags to each next step, and only the last step fires on-hit,
 * player-turn and death handling.
 */
using System.Collections.Generic;
using System.Collections;
using PixelCrushers.DialogueSystem;
using ArticyEnums;
using Core;
using UnityEngine;
using MathExt = MathHelper;

namespace Combat
{
    public class ActionInterruption : Interruption
    {
        public CombatMain main;

        /// <summary>
        /// Replaced in PreAction by the FailAction slot when the fail roll succeeds; every later
        /// step reads the replaced item.
        /// </summary>
        public Item action;
        /// <summary>
        /// Used in PreAction to load Beat gear. Chain and ChainFront copy it to queued steps, but a
        /// step built from a ChainedAction slot leaves it null.
        /// </summary>
        public Item equipment;
        /// <summary>
        /// PostAction copies this onto every following chain step, on both chain paths.
        /// </summary>
        public Item originalEquipment; // Original equipment used on start of chain
        public WorldCombatant performer;
        public WorldCombatant singleTarget;

        /// <summary>
        /// Paid in PreAction. The constructor zeroes both costs and neither chain path in
        /// PostAction copies them, so later chain steps pay nothing unless a caller sets them.
        /// </summary>
        public int hypeCost;
        public int stockCost;

        // Post-measure/end buffs
        public bool resetPlayerTurn;

        public bool isCounter; // Set true if this action is a Beat counter
        public Stave.Slot harmonyMeasure; // If not null, play harmony entering animation first

        /// <summary>
        /// Remaining steps of the chain; PostAction takes the front one and hands the rest on as a
        /// copy.
        /// </summary>
        public Global.Deque<ActionInterruption> chainedActions;
        public List<Interruption> customChainedInterruptions;
        public List<Interruption> postInterruptions; // Create a queue of post interruptions to play in correct order

        /// <summary>
        /// Assigned only in PreAction; PostAction's dead and hit checks iterate this list.
        /// </summary>
        public List<WorldCombatant> targets;
        /// <summary>
        /// Both lists grow across a whole chain: each step gets copies of them and the last step
        /// acts on them.
        /// </summary>
        public List<WorldCombatant> deadTargets;
        public List<WorldCombatant> onHitTargets;

        public int hitCount;

        public enum HasExecutedType
        {
            Counter, Eggie, PurpleLightning, HypeHeal, BarryClub
        }
        /// <summary>
        /// Copied to each chain step, so a flag set in one step keeps that case from running again
        /// later in the same chain.
        /// </summary>
        public HashSet<HasExecutedType> hasExecuted; // Only execute certain cases once

        /// <summary>
        /// Sets the combat reference and empty collections; performer, action and costs are left to
        /// the caller, and targets to PreAction.
        /// </summary>
        public ActionInterruption()
        {
            main = CommonObjects.GetCombatMain();
            hypeCost = stockCost = 0;
            resetPlayerTurn = false;
            isCounter = false;
            harmonyMeasure = null;
            chainedActions = new Global.Deque<ActionInterruption>();
            customChainedInterruptions = new List<Interruption>();
            postInterruptions = new List<Interruption>();
            deadTargets = new List<WorldCombatant>();
            onHitTargets = new List<WorldCombatant>();
            hasExecuted = new HashSet<HasExecutedType>();
            hitCount = 0;
        }

        /// <summary>
        /// Sets itself as main.performingAction first, which EffectAnims reads to find the action
        /// and its first target.
        /// </summary>
        private IEnumerator PreAction()
        {
            main.performingAction = this;

            if (harmonyMeasure != null && harmonyMeasure.effectAnim.harmonyEffect != null)
            {
                harmonyMeasure.effectAnim.harmonyEffect.SetTrigger("Enter");
            }

            // Show name plate, and support delay
            if (action.LookupBool("NamePlate"))
            {
                // Example with a 2 s show time and a 0.5 s delay: without delay the plate is given
                // 1.5 s; with delay it is given 2 s but the action waits 0.5 s first, so 1.5 s
                // remain once the action goes on.
                float dispTime = main.ui.namePlateShowTime;
                if (!action.LookupBool("NamePlateDelay")) dispTime -= main.ui.namePlateDelayTime; // Keep same display time even after adding delay
                // Stops every coroutine on the UI component, including an earlier name plate still
                // showing, before starting the new one.
                main.ui.StopAllCoroutines();
                main.ui.StartCoroutine(main.ui.ShowNamePlate(action.LookupValue("DisplayName"), dispTime));
                if (action.LookupBool("NamePlateDelay"))
                {
                    yield return new WaitForSeconds(main.ui.namePlateDelayTime);
                }
            }

            var failAction = DialogueManager.MasterDatabase.GetSlot(action, "FailAction");
            // On a successful roll against FailChance the rest of the action runs as the fail
            // item; hypeCost and stockCost are not changed by the swap.
            if (failAction != null && MathExt.RNGRoll(action.LookupFloat("FailChance")))
            {
                action = failAction;
            }

            // Detect which targets will be hit by spherical AOE, for its damage calcs
            main.special.ShieldedPetMeasure(this);
            main.special.OnUseAction(action.LookupValue("SpecialProperty"), this);
            targets = main.targeting.GetTargets(this);
            main.special.HotTake(this);

            // Perform character's action animation
            string animName = action.LookupValue("CharAnimName");
            // With no character animation the effect animation plays instead; EffectAnims ends the
            // current interruption after it, which releases the wait in WaitForInterruption.
            if (!string.IsNullOrEmpty(animName))
            {
                // Trigger preemptive idle exit to prevent state machine overwriting general state animation
                performer.AnimatorRef.SetTrigger("ExitIdle");
    
                performer.AnimatorRef.SetTrigger(animName);
            }
            else
            {
                // Trigger effect animations
                main.effectAnims.PlayEffectAnimation();
            }
            
            // Costs
            var combatant = performer.CombatantRef;
            // Hype is clamped to the range 0 to MaxHype: 3 hype and a cost of 5 leave 0.
            combatant.CurrentHype = Mathf.Clamp(combatant.CurrentHype - hypeCost, 0f, combatant.Current.MaxHype);
            main.party.ChangeStock(-stockCost);

            // NON-MECHANICAL
            switch (action.GetActionType())
            {
                case ActionType.Performance:
                    main.perfs.BeginPerformance(this);
                    break;
                case ActionType.Encore:
                    main.perfs.AnimateEnemiesEncore(false);
                    break;
            }


            // An action whose special property is Escape makes combat run away, after costs are
            // paid.
            if (action.LookupValue("SpecialProperty") == "Escape")
            {
                main.RunAway();
            }

            // Equip animation
            var charRef = performer.GetComponent<CombatCharacter>();
            // Only performers with a CombatCharacter component load Beat equipment.
            if (equipment != null && equipment.GetItemType() == ItemType.Beat && charRef != null)
            {
                charRef.LoadBeatStuff(equipment);
            }

            // Change enemy form so it doesn't delay animations and stats like before
            var formChange = action.LookupValue("FormChange");
            // Reloads the performer's enemy stats and AI routine from the named item; the
            // performer must carry an Enemy component.
            if (!string.IsNullOrEmpty(formChange))
            {
                Logging.GetComponent<Enemy>(performer.gameObject).SetStatsAndAI(formChange);
            }

            yield return null;
        }

        /// <summary>
        /// Gathers follow-up interruptions in the order they should play, then queues them at the
        /// front of the interruption queue.
        /// </summary>
        private IEnumerator PostAction()
        {
            // Reset player turn HERE
            if (resetPlayerTurn)
            {
                main.ResetPlayerAction();
                main.ResetTimer();
                main.special.BassQuakeContinuousTime = 0f;
                main.special.SyncBassQuakeEffect();
            }

            // Staves adjust before we use the measure's dynamic slot, then we modify
            var staveActionSlot = DialogueManager.MasterDatabase.GetSlot(action, "StaveActionSlot");
            if (staveActionSlot != null)
            {
                var staveTargeting = staveActionSlot.GetStaveTargeting();
                var targetedStaves = main.targeting.GetTargetedStaves(staveTargeting, performer);
                StaveInterruption staveInterruption = new StaveInterruption(false);
                staveInterruption.performer = performer;
                staveInterruption.staveAction = staveActionSlot;
                staveInterruption.staves = targetedStaves;
                // targetCount passes how many targets the action had; ignoreOverridable is true
                // only for Performance actions.
                staveInterruption.targetCount = targets.Count;
                staveInterruption.ignoreOverridable = IsPerformance();
                postInterruptions.Add(staveInterruption);
            }

            if (harmonyMeasure != null && harmonyMeasure.effectAnim.harmonyEffect != null)
            {
                harmonyMeasure.effectAnim.harmonyEffect.SetTrigger("Exit");
            }

            // Check dead
            foreach (WorldCombatant wc in targets)
            {
                // Handle swapappable enemies
                var swappableEnemy = wc.GetComponent<SwappableEnemy>();
                // A swappable enemy's part is mapped to its parent combatant, so deaths and hits
                // are tracked on the parent.
                var parentComb = swappableEnemy == null ? wc : swappableEnemy.parentCombatant;
                // Only combatants dead by stats but still Alive in deathState are added, so one
                // already dying is not queued again; Contains stops duplicates across chain steps.
                if (parentComb.CombatantRef.IsDead() && !deadTargets.Contains(parentComb) &&
                    parentComb.deathState == DeathState.Alive)
                {
                    deadTargets.Add(parentComb);
                }

                // Only opponents of the performer hit by a damage action count; healing and
                // same-team targets are skipped.
                if (!onHitTargets.Contains(parentComb) && performer.team != parentComb.team &&
                    action.GetDamageHealing() == DamageHealing.Damage)
                {
                    onHitTargets.Add(parentComb);
                }
            }

            // Post-action cutscene
            string postDialSlot = action.LookupValue("PostDialogueSlot");
            var conversation = DialogueManager.MasterDatabase.GetConversation(postDialSlot);
            // When PostDialogueSlot names an existing conversation, a dialogue interruption for
            // its title is queued.
            if (conversation != null) postInterruptions.Add(new DialogueInterruption(conversation.Title));

            // Eggie Quest
            if (!hasExecuted.Contains(HasExecutedType.Eggie))
            {
                main.special.HandleEggieQuest(this);
                hasExecuted.Add(HasExecutedType.Eggie);
            }

            // Patch properties
            yield return CheckPatchProperties();

            // Check more needed patches from cutscenes
            postInterruptions.AddRange(customChainedInterruptions);

            // Chain slot, but there are custom chained actions
            var chainedActionSlot = DialogueManager.MasterDatabase.GetSlot(action, "ChainedAction");
            // A ChainedAction slot on the item takes priority over queued chainedActions. The new
            // step keeps the performer and single target and gets copies of the remaining queue
            // and shared state.
            if (chainedActionSlot != null)
            {
                ActionInterruption chainedAction = new ActionInterruption();
                chainedAction.performer = performer;
                chainedAction.singleTarget = singleTarget;
                chainedAction.action = chainedActionSlot;
                chainedAction.originalEquipment = originalEquipment;
                chainedAction.chainedActions = new Global.Deque<ActionInterruption>(chainedActions);
                chainedAction.deadTargets = new List<WorldCombatant>(deadTargets);
                chainedAction.onHitTargets = new List<WorldCombatant>(onHitTargets);
                chainedAction.hasExecuted = new HashSet<HasExecutedType>(hasExecuted);
                postInterruptions.Add(chainedAction);
            }
            else if (chainedActions.Count > 0)
            {
                // The next step gets the queue left after removal, so each step shortens the chain
                // by one until it is empty and the else branch runs.
                ActionInterruption nextChainedAction = chainedActions.RemoveFromFront();
                nextChainedAction.originalEquipment = originalEquipment;
                nextChainedAction.chainedActions = new Global.Deque<ActionInterruption>(chainedActions);
                nextChainedAction.deadTargets = new List<WorldCombatant>(deadTargets);
                nextChainedAction.onHitTargets = new List<WorldCombatant>(onHitTargets);
                nextChainedAction.hasExecuted = new HashSet<HasExecutedType>(hasExecuted);
                postInterruptions.Add(nextChainedAction);
            }
            else
            {
                // Check on-hit events if chain is done (include patches later!)
                if (onHitTargets.Count > 0)
                {
                    // On-hit events fire once per hit target from the whole chain, with this last
                    // step passed as the action.
                    foreach (WorldCombatant victim in onHitTargets)
                    {
                        victim.CombatantRef.OnHitEvent?.Invoke(this);
                    }
                }

                // Player turn events, only on player-side actions
                if (performer.team == TeamLuke.Player)
                {
                    foreach (var enemy in main.targeting.GetEnemies())
                        enemy.CombatantRef.OnPlayerTurnEvent?.Invoke(this);
                }

                // REAPER (or any death system - DEATH CHECK, deal with onhit and death interactions
                if (deadTargets.Count > 0)
                {
                    // Dead targets gathered over every chain step are handed to death handling
                    // together.
                    main.QueueDeath(deadTargets, this);
                }

                // Client is based off ActionTime instead of measures/stave, so we need to set manually after action is finished
                performer.actionBar.SyncSliderPositionOnUI();
            }

            // Each item is pushed to the front from last to first, so they play in list order
            // ahead of anything already queued: for stave, dialogue and next step, the queue front
            // becomes stave, dialogue, next step.
            for (int i = postInterruptions.Count - 1; i >= 0; i--)
            {
                main.interruptionQueue.QueueImmediateInterruption(postInterruptions[i]);
            }

            // Add small break between interruptions
            yield return new WaitForSeconds(Consts.Combat.PostActionWaitTime);
        }

        /// <summary>
        /// Scans auto counters once per chain with the active character, then rolls freebees only
        /// when the performer has a CombatCharacter.
        /// </summary>
        IEnumerator CheckPatchProperties()
        {
            // Autocounters
            if (!hasExecuted.Contains(HasExecutedType.Counter))
            {
                // Only scan counters once, however, targeted ally needs to be checked first
                main.special.BeatCounter(this, main.GetActiveChar());
                hasExecuted.Add(HasExecutedType.Counter);
            }

            // Check freebees only if performer is player
            CombatCharacter combatChar = performer.GetComponent<CombatCharacter>();
            if (combatChar == null) yield break;
            main.special.FreebeesRoll(this, combatChar);
            yield break;
        }

        /// <summary>
        /// Paralysis is checked only for performers with a CombatCharacter component.
        /// </summary>
        bool ShouldCancel()
        {
            // if harmony measure has no harmony effect, can't do anything
            // if dead or dying, can't do anything
            CombatCharacter cc = performer.GetComponent<CombatCharacter>();
            return performer.deathState == DeathState.Dying
                || performer.deathState == DeathState.Dead
                || (cc != null && cc.PartyChar.Paralyzed)
                || (harmonyMeasure != null && harmonyMeasure.effectAnim.harmonyEffect == null);
        }

        public override IEnumerator WaitForInterruption()
        {
            // A cancelled action runs neither PreAction nor PostAction: no costs are paid and its
            // queued chain steps are never queued.
            if (ShouldCancel())
            {
                yield break;
            }

            yield return PreAction();
            // interruptionDone is set through EndInterruption, for example by EffectAnims through
            // the queue's EndCurrentInterruption.
            yield return new WaitUntil(() => interruptionDone);
            yield return PostAction();
        }

        /// <summary>
        /// Appends a step that reuses this action's performer, equipment and single target; it is
        /// used only when the item has no ChainedAction slot.
        /// </summary>
        public void Chain(Item action)
        {
            ActionInterruption chainedAct = new ActionInterruption();
            chainedAct.action = action;
            chainedAct.performer = performer;
            chainedAct.equipment = equipment;
            chainedAct.singleTarget = singleTarget;
            chainedActions.AddToBack(chainedAct);
        }

        /// <summary>
        /// Like Chain, but the step goes to the front, so it plays before the other queued steps.
        /// </summary>
        public void ChainFront(Item action)
        {
            ActionInterruption chainedAct = new ActionInterruption();
            chainedAct.action = action;
            chainedAct.performer = performer;
            chainedAct.equipment = equipment;
            chainedAct.singleTarget = singleTarget;
            chainedActions.AddToFront(chainedAct);
        }

        public bool IsPerformance()
        {
            return action.GetActionType() == ActionType.Performance;
        }
    }
}
