/*
 * Adjusts combat actions and rewards according to the special properties carried by items, mods
 * and patches. Other combat code passes an ActionInterruption into these hooks, and each one
 * checks a condition (an equipped patch, the action's "SpecialProperty" value, a Dialogue System
 * Lua variable or a random roll) before acting. It then rewrites the interruption's action, chains
 * extra actions, queues post-interruptions or pushes a stat layer onto the performer. Actions and
 * slots are looked up by name in the Dialogue System master database. The handler table is built
 * in Awake, so OnUseAction depends on Awake having run, and the Bass Quake timer is carried
 * between calls.
 */
using Pixelplacement;
using PixelCrushers.DialogueSystem;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace Combat
{
    // Properties that are on items and attachments for their "Special Property" slot
    [RequireComponent(typeof(CombatMain))]
    public class SpecialProperties : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Sibling component, guaranteed by RequireComponent and fetched in Awake; it gives access
        /// to the party, the character list, the damage calculator and the UI.
        /// </summary>
        private CombatMain main;
        // Random
        private Dictionary<string, Action<ActionInterruption>> onUseActions;
        /// <summary>
        /// Indexed by target count minus one in HotTake, so entries 0 to 3 are read.
        /// </summary>
        [SerializeField] private List<string> hotTakeActionNames;
        /// <summary>
        /// Replacement action used while the Zero Hertz quest status is below 2 and the player is
        /// outside the Basement.
        /// </summary>
        [SerializeField] private string zeroHertzCantUseActionName;
        /// <summary>
        /// Replacement action used while the Weaver of Darkness quest status is below 2 and the
        /// player is outside TheBus.
        /// </summary>
        [SerializeField] private string weaverOfDarknessCantUseActionName;
        public int basketballMaxPoints;
        /// <summary>
        /// Shuffled in place on every Arhythmic use, so its order changes between uses; after the
        /// shuffle its first two entries become the action and its chained follow-up.
        /// </summary>
        [SerializeField] private List<string> arhythmicActions;
        /// <summary>
        /// Action swapped in for Shredded when the performer's bar effect belongs to the Fortify
        /// family.
        /// </summary>
        [SerializeField] private string shreddedFortifiedAction;

        // Patches
        [SerializeField] private float freebeesChance;
        /// <summary>
        /// Its GameObject is switched on only while the Freebees animation plays.
        /// </summary>
        [SerializeField] private Animator freebeesAnimator;
        [SerializeField] private float kurtChance;
        /// <summary>
        /// Amount added to OutgoingDamage for each negative measure effect on the performer's
        /// stave.
        /// </summary>
        [SerializeField] private float damageDealtPerNegPercent;
        /// <summary>
        /// Amount added to OutgoingDamage for each neutral measure effect on the performer's stave.
        /// </summary>
        [SerializeField] private float DamageDealtPerNeutralPercent;
        /// <summary>
        /// Amount subtracted from IncomingDamage for each positive measure effect on the
        /// performer's stave.
        /// </summary>
        [SerializeField] private float damageTakenPerPosPercent;
        /// <summary>
        /// Used as a multiplier on the money reward, not added to it.
        /// </summary>
        [SerializeField] private float moreMoneyPercent;
        /// <summary>
        /// Used as a multiplier on the EXP reward, not added to it.
        /// </summary>
        [SerializeField] private float moreEXPPercent;
        /// <summary>
        /// Added to the beat drop chance when MoreBeatDrop is equipped.
        /// </summary>
        [SerializeField] private float moreBeatDropPercent;
        /// <summary>
        /// Added to the beat drop chance when EvenMoreBeatDrop is equipped.
        /// </summary>
        [SerializeField] private float evenMoreBeatDropPercent;
        /// <summary>
        /// Chance passed to MathHelper.RNGRoll in BarryClubRoll.
        /// </summary>
        [SerializeField] private float beatBarryChance;
        /// <summary>
        /// Gear item whose "Action" slot becomes the chained Barry Club action.
        /// </summary>
        [SerializeField] private string beatBarryGearName;
        /// <summary>
        /// Value returned by PatchLifeLeechPercent for characters carrying the PatchLeech patch.
        /// </summary>
        [SerializeField] private float patchLifeLeechPercent;
        [Tooltip("The time it takes for the visual knockback effect")]
        [SerializeField] private float luminousKnockbackTime;
        [Tooltip("The amount of action time to knock back, 100 = full bar")]
        [SerializeField] private float luminousKnockbackAmount;
        [Tooltip("The amount of action time to knock back for decayed knockback, 100 = full bar")]
        [SerializeField] private float luminousKnockbackAmountDecayed;

        /// <summary>
        /// Chance and chained action name for the Purple Lightning patch.
        /// </summary>
        [SerializeField] private float purpleLightningChance;
        [SerializeField] private string purpleLightningActionName;
        /// <summary>
        /// Chance and chained action name for the Hype Heal patch.
        /// </summary>
        [SerializeField] private float hypeHealChance;
        [SerializeField] private string hypeHealActionName;
        /// <summary>
        /// Chance per roll for each of the two extra Starstrike layers.
        /// </summary>
        [SerializeField] private float glamBeatChance;
        [SerializeField] private string glamBeatChainActionName;
        // Quest specific vars
        private List<(string, string)> eggieMoveVars = new List<(string, string)>() {
            ("SideGigBus02.Move01", "Combat/Eggie Quest Move 1"),
            ("SideGigBus02.Move02", "Combat/Eggie Quest Move 2"),
            ("SideGigBus02.Move03", "Combat/Eggie Quest Move 3"),
            ("SideGigBus02.Move04", "Combat/Eggie Quest Move 4"),
            ("SideGigBus02.Move05", "Combat/Eggie Quest Move 5")
        };
        #endregion
        #region Get/Set
        /// <summary>
        /// Combat time accumulated while character index 1 is active with the Bassquake mod; it is
        /// capped at the action time maximum, and reaching that cap turns the effect on.
        /// </summary>
        public float BassQuakeContinuousTime { get; set; }
        public int BasketballScoredPoints { get; set; }
        #endregion Get/Set

        #region General
        /// <summary>
        /// Resets the shared counters and builds the handler table, which OnUseAction reads.
        /// </summary>
        private void Awake()
        {
            BassQuakeContinuousTime = 0;
            BasketballScoredPoints = 0;
            main = GetComponent<CombatMain>();
            
            // Register on action events
            onUseActions = new Dictionary<string, Action<ActionInterruption>> {
                { "Arhythmic", OnUseArhythmic },
                { "ZeroHertz", OnUseZeroHertz },
                { "WeaverOfDarkness", OnUseWeaverOfDarkness },
                { "Shredded", OnUseShredded },
                { "Starstrike", OnUseGlamBeat }
            };
        }
        #endregion

        #region Random
        /// <summary>
        /// Properties with no entry in the table are ignored, so most actions pass through
        /// unchanged.
        /// </summary>
        public void OnUseAction(string specialProperty, ActionInterruption interr)
        {
            if (onUseActions.ContainsKey(specialProperty))
            {
                onUseActions[specialProperty](interr);
            }
        }

        // Hot take
        public void HotTake(ActionInterruption interr)
        {
            Item action = interr.action;
            // Only actions whose "SpecialProperty" is "HotTake" are redirected.
            string specialProperty = action.LookupValue("SpecialProperty");
            if (specialProperty != "HotTake")
                return;

            // The target count picks the variant: 3 targets gives index 2, 6 targets clamps to 4
            // and gives index 3, and 0 targets clamps to 1 and gives index 0.
            int enemies = Mathf.Clamp(interr.targets.Count, 1, 4);
            enemies--; // Subtract 1 for index
            // Set action to the chained action instead
            string actionName = hotTakeActionNames[enemies];
            // The action is replaced before the fail roll, so "FailChance" and "FailAction" are
            // read from the chosen variant, not from the original action.
            interr.action = DialogueManager.MasterDatabase.GetItem(actionName);

            if (MathHelper.RNGRoll(interr.action.LookupFloat("FailChance")))
            {
                interr.Chain(DialogueManager.MasterDatabase.GetSlot(interr.action, "FailAction"));
            }
        }

        private void OnUseArhythmic(ActionInterruption interr)
        {
            // The list needs at least two entries, since indices 0 and 1 are read after the
            // shuffle.
            MathHelper.Shuffle(arhythmicActions);

            Item arhythmic0 = DialogueManager.MasterDatabase.GetItem(arhythmicActions[0]);
            Item arhythmic1 = DialogueManager.MasterDatabase.GetItem(arhythmicActions[1]);

            // The first shuffled action runs in place of the original, and the second is chained
            // after it.
            interr.action = (arhythmic0);
            interr.Chain(arhythmic1);
        }

        private void OnUseZeroHertz(ActionInterruption interr)
        {
            // Until this quest status reaches 2, Zero Hertz only works in the Basement and is
            // swapped for the can't-use action elsewhere; once the status is 2 or higher the
            // action is left alone.
            if (DialogueLua.GetVariable("SideGigBasement02.Status").AsInt < 2)
            {
                if (DialogueLua.GetVariable("Common.CurrentArea").AsString != "Basement")
                    interr.action = DialogueManager.MasterDatabase.GetItem(zeroHertzCantUseActionName);
                
            }
        }

        private void OnUseWeaverOfDarkness(ActionInterruption interr)
        {
            // Same gate as Zero Hertz, but for the bus quest and the TheBus area.
            if (DialogueLua.GetVariable("SideGigBus02.Status").AsInt < 2)
            {
                if (DialogueLua.GetVariable("Common.CurrentArea").AsString != "TheBus")
                    interr.action = DialogueManager.MasterDatabase.GetItem(weaverOfDarknessCantUseActionName);
                
            }
        }

        private void OnUseShredded(ActionInterruption interr)
        {
            string fortify = "Fortify";
            // Checks the family of the performer's own stave bar effect, not the target's.
            if (interr.performer.selfStave.GetBarEffect().LookupValue("EffectFamily") == fortify)
            {
                interr.action = DialogueManager.MasterDatabase.GetItem(shreddedFortifiedAction);
            }
        }

        private void OnUseGlamBeat(ActionInterruption interr)
        {
            //Add two more layers
            for (int i = 0; i < 2; i++)
            {
                // Two independent rolls, so zero, one or two extra Starstrike layers are added,
                // each at the front of the chain.
                if (MathHelper.RNGRoll(glamBeatChance))
                {
                    interr.ChainFront(DialogueManager.MasterDatabase.GetItem(glamBeatChainActionName));
                }
            }
        }
        #endregion

        #region Character-situation specific

        // Eggie Quest Battle
        public void HandleEggieQuest(ActionInterruption interr)
        {
            // The name is captured before the check so that it can be compared against the moves
            // already recorded.
            string actionName = interr.action.Name;
            Pet activePet = main.pets.currentPet;

            // A move counts only while the quest state is 2, the active pet is Weaver of Darkness,
            // party slot 2 performs it, it costs no stock, is not Beat damage, is not the Weaver
            // action itself and has not been recorded before, so each distinct move counts once.
            if (DialogueLua.GetVariable("SideGigBus02.State").AsInt == 2
                && activePet != null
                && activePet.articyItem.LookupValue("CodeName") == "WeaverOfDarkness"
                && interr.performer.CombatantRef == main.party.allChars[2].CombatantRef
                && ArticyEnums.EnumAccessors.GetDamageType(DialogueManager.MasterDatabase.GetSlot(interr.action, "DamageTypeSlot")) != ArticyEnums.DamageType.Beat //Screw Bass cheese strats
                && interr.stockCost <= 0
                && interr.action.Name != "[Action] Weaver of Darkness"
                && !eggieMoveVars.Any(move => DialogueLua.GetVariable(move.Item1).AsString == actionName))
            {
                // MovesDone serves both as the count and as the index into eggieMoveVars; the
                // state-2 gate, together with the switch to 3 after five moves, keeps the index
                // within 0 to 4.
                int index = DialogueLua.GetVariable("SideGigBus02.MovesDone").AsInt;
                //Do this first
                DialogueLua.SetVariable(eggieMoveVars[index].Item1, actionName);
                //Then calculate
                DialogueInterruption specialReaction = new DialogueInterruption(eggieMoveVars[index].Item2);
                //After main, so it doesn't interupt the action, just after
                interr.postInterruptions.Add(specialReaction);

                // Example: with 4 moves done, this move is stored in Move05, MovesDone becomes 5
                // and the state becomes 3, which stops further counting.
                index++;
                DialogueLua.SetVariable("SideGigBus02.MovesDone", index);
                //All 5 moves have been done
                if (index >= 5)
                    DialogueLua.SetVariable("SideGigBus02.State", 3);
                
            }
        }
        #endregion

        #region Patches

        // LUMINOUS KID
        // Shakes enemy back a certain amount
        private void LuminousKnockback(WorldCombatant target, ActionInterruption interr)
        {
            // A target already marked with the cooldown gets the decayed amount instead of the
            // full one.
            float knockBackAmount = luminousKnockbackAmount;
            if (target.luminousKidCooldown == true)
            {
                knockBackAmount = luminousKnockbackAmountDecayed;
            }

            // Example: with an action time of 80 and a knockback of 30, the tween runs from 80 to
            // 50; from 20, the goal is -10, but every step is clamped, so the bar stops at 0.
            float actionTime = target.actionBar.ActionTime - knockBackAmount;
            // The bar value and the slider move together on each tween step over
            // luminousKnockbackTime seconds, with no delay.
            Tween.Value(target.actionBar.ActionTime, actionTime,
                (newVal) =>
                {
                    target.actionBar.ActionTime = Mathf.Clamp(newVal, 0, main.damCalc.actionTimeMaximum);
                    target.actionBar.SyncSliderPositionOnUI();
                }, luminousKnockbackTime, 0);
            // Apply a cooldown to the effect if all attacks hit
            int hitCount = interr.hitCount;
            int moveNumberOfHits = interr.action.LookupInt("NumberOfHits");
            // The cooldown is set only when the recorded hit count reaches the action's
            // "NumberOfHits"; nothing here clears it again.
            if (hitCount >= moveNumberOfHits)
            {
                target.luminousKidCooldown = true;
            }
        }
        public void LuminousKid(ActionInterruption interr, CombatCharacter ch)
        {
            Item damageTypeItem = DialogueManager.MasterDatabase.GetSlot(interr.action, "DamageTypeSlot");
            ArticyEnums.UsageTargeting targeting = ArticyEnums.EnumAccessors.GetUsageTargeting(interr.action);
            // Acts only when the performer has the LuminousKid patch and the action is single- or
            // all-targeted, physical and damaging.
            if (ch.PartyChar.FindPatchByProperty("LuminousKid") != null) 
            {
                if (targeting == ArticyEnums.UsageTargeting.All || targeting == ArticyEnums.UsageTargeting.Single)
                {
                    if (ArticyEnums.EnumAccessors.GetDamageHealing(interr.action) != ArticyEnums.DamageHealing.Damage)
                        return;
                    if (ArticyEnums.EnumAccessors.GetDamageType(damageTypeItem) != ArticyEnums.DamageType.Physical)
                        return;

                    SwappableEnemy swappableEnemy = interr.targets[0].GetComponent<SwappableEnemy>();
                    if (swappableEnemy != null)
                    {
                        LuminousKnockback(swappableEnemy.parentCombatant, interr);
                    }
                    else
                    {
                        foreach (WorldCombatant target in interr.targets)
                        {
                            LuminousKnockback(target, interr);
                        }
                    }
                }
            }
        }

        // FREEBEES
        public void FreebeesRoll(ActionInterruption interr, CombatCharacter ch)
        {
            // Only refund if stock is required/spent
            if (interr.stockCost > 0 && ch.PartyChar.FindPatchByProperty("Freebees") != null)
            {
                if (MathHelper.RNGRoll(freebeesChance))
                {
                    // The refund is queued as a post-interruption carrying the stock cost, so it
                    // runs after the action.
                    FreebeesInterruption freebees = new FreebeesInterruption(this, interr.stockCost);
                    interr.postInterruptions.Add(freebees);
                }
            }
        }

        /// <summary>
        /// The stock is returned only after the "Play" animation has finished.
        /// </summary>
        public IEnumerator FreebeesAnimation(int stockCost)
        {
            freebeesAnimator.gameObject.SetActive(true);
            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(freebeesAnimator, "Play");
            freebeesAnimator.gameObject.SetActive(false);
            main.party.ChangeStock(stockCost);
        }

        // KURT "Get my Bass in Ochre" Roll
        public void KurticalHitRoll(ActionInterruption interr, CombatCharacter ch, WorldCombatant target)
        {
            Item kurt = ch.PartyChar.FindPatchByProperty("Kurt");
            // Applies only to Beat equipment on actions that damage or heal, after a successful
            // roll.
            if (kurt != null && interr.equipment != null && Core.CoreHelper.GetItemType(interr.equipment) == ArticyEnums.ItemType.Beat 
                && ArticyEnums.EnumAccessors.GetDamageHealing(interr.action) != ArticyEnums.DamageHealing.None
                && MathHelper.RNGRoll(kurtChance))
            {
                Item kurtSpell = DialogueManager.MasterDatabase.GetSlot(kurt, "SpecialEffect");
                // The patch's "SpecialEffect" slot supplies the stats, which are added as an extra
                // layer on the performer.
                Core.Stats kurtStat = main.party.statsCache.LoadFromItem(kurtSpell);
                //Add an extra layer of damage
                interr.performer.CombatantRef.AddStatsLayer(kurtStat);
                // The Kurt effect animation plays at the target's position.
                StartCoroutine(CommonObjects.GetGlobalUI().PlayEffectAnimation("Kurt", main.effectAnims.dynamicEffectAnimRoot, target.transform.position));
            }
        }

        public void DamageDealtPerNegAction(ActionInterruption interr)
        {
            // Applies the per-negative layer from the action's own property, without needing the
            // patch.
            if (interr.action.LookupValue("SpecialProperty") == "DamageDealtPerNeg")
                DamageDealtPerNegLayer(interr);
            
        }

        public void DamageDealtPerNeutralAction(ActionInterruption interr)
        {
            // Applies the per-neutral layer from the action's own property, without needing the
            // patch.
            if (interr.action.LookupValue("SpecialProperty") == "DamageDealtPerNeutral")
                DamageDealtPerNeutralLayer(interr);
            
        }


        // Creates an stat layer that increased outgoing damage for each negative effect on a stave
        // Call this during DoAction()
        public void DamageDealtPerNegPatch(ActionInterruption interr, CombatCharacter ch)
        {
            // Returns early for a null character or one without the DamageDealtPerNeg patch.
            if (ch == null || ch.PartyChar.FindPatchByProperty("DamageDealtPerNeg") == null)
                return;

            DamageDealtPerNegLayer(interr);
        }

        /// <summary>
        /// Example: three negative measure effects with damageDealtPerNegPercent at 5 give an
        /// OutgoingDamage of 15.
        /// </summary>
        private void DamageDealtPerNegLayer(ActionInterruption interr)
        {
            float damageUp = 0;
            // Calc dmg up in bar
            foreach (Stave.Slot obj in interr.performer.selfStave.GetMeasureEffects())
            {
                if (ArticyEnums.EnumAccessors.GetPolarity(obj.effect) == ArticyEnums.EffectPolarity.Negative)
                    damageUp += damageDealtPerNegPercent;
            }

            // The layer is pushed even when no effects match, in which case it carries 0.
            Core.Stats dmgUpStat = new Core.Stats();
            dmgUpStat.SetStat("OutgoingDamage", damageUp);
            interr.performer.CombatantRef.AddStatsLayer(dmgUpStat);
        }

        // Creates an stat layer that increased outgoing damage for each neutral effect on a stave
        // Call this during DoAction()
        private void DamageDealtPerNeutralLayer(ActionInterruption interr)
        {
            float damageUp = 0;
            // Calc dmg up in bar
            foreach (Stave.Slot obj in interr.performer.selfStave.GetMeasureEffects())
            {
                if (ArticyEnums.EnumAccessors.GetPolarity(obj.effect) == ArticyEnums.EffectPolarity.Neutral)
                    damageUp += DamageDealtPerNeutralPercent;
            }

            Core.Stats dmgUpStat = new Core.Stats();
            dmgUpStat.SetStat("OutgoingDamage", damageUp);
            interr.performer.CombatantRef.AddStatsLayer(dmgUpStat);
        }

        // Creates an stat layer that increases incoming damage for each positive effect
        // on a stave
        // Call this during DoAction()
        public void DamageTakenPerPos(ActionInterruption interr, CombatCharacter ch)
        {
            // Returns early for a null character or one without the DamageTakenPerPos patch.
            if (ch == null || ch.PartyChar.FindPatchByProperty("DamageTakenPerPos") == null)
                return;

            float damageUp = 0;
            // Calc dmg up in bar
            foreach (Stave.Slot obj in interr.performer.selfStave.GetMeasureEffects())
            {
                // The amount is subtracted, so two positive effects at 5 each give an
                // IncomingDamage of -10.
                if (ArticyEnums.EnumAccessors.GetPolarity(obj.effect) == ArticyEnums.EffectPolarity.Positive)
                    damageUp -= damageTakenPerPosPercent;
            }

            Core.Stats dmgUpStat = new Core.Stats();
            dmgUpStat.SetStat("IncomingDamage", damageUp);
            interr.performer.CombatantRef.AddStatsLayer(dmgUpStat);
        }

        /// <summary>
        /// Example: with moreMoneyPercent at 1.25, a reward of 100 becomes 125; without the patch
        /// the input is returned unchanged.
        /// </summary>
        public int ApplyMoreMoney(int totalMoneyReward)
        {
            float moneyRewardfloat = totalMoneyReward;
            if (main.party.IsPatchPropertyEquipped("MoreMoney"))
            {
                moneyRewardfloat *= moreMoneyPercent;
            }

            return Mathf.RoundToInt(moneyRewardfloat);
        }

        /// <summary>
        /// Works like ApplyMoreMoney, using moreEXPPercent as the multiplier.
        /// </summary>
        public int ApplyMoreEXP(int totalEXPReward)
        {
            float expRewardfloat = totalEXPReward;
            if (main.party.IsPatchPropertyEquipped("MoreEXP"))
            {
                expRewardfloat *= moreEXPPercent;
            }

            return Mathf.RoundToInt(expRewardfloat);
        }

        /// <summary>
        /// Additive: a chance of 0.1 plus 0.05 gives 0.15.
        /// </summary>
        public float ApplyMoreBeatDrop(float beatDropChance)
        {
            if (main.party.IsPatchPropertyEquipped("MoreBeatDrop"))
            {
                beatDropChance += moreBeatDropPercent;
            }

            return beatDropChance;
        }

        /// <summary>
        /// Additive like ApplyMoreBeatDrop, and both can be applied in turn.
        /// </summary>
        public float ApplyEvenMoreBeatDrop(float beatDropChance)
        {
            if (main.party.IsPatchPropertyEquipped("EvenMoreBeatDrop"))
            {
                beatDropChance += evenMoreBeatDropPercent;
            }

            return beatDropChance;
        }

        /// <summary>
        /// True only when the mod's "SpecialProperty" is exactly "Mix".
        /// </summary>
        public bool IsMix(Item mod)
        {
            string specialProperty = mod.LookupValue("SpecialProperty");
            return specialProperty == "Mix";
        }

        public void UpdateBassQuake(float combatTime, Core.PartyCharacter activeChar)
        {
            // Any turn where character index 1 is not active, or lacks the Bassquake mod, resets
            // the timer, so only uninterrupted time counts.
            if (activeChar.characterIndex != 1 || activeChar.FindModByProperty("Bassquake") == null)
            {
                BassQuakeContinuousTime = 0;
            }
            else
            {
                BassQuakeContinuousTime += combatTime;
                BassQuakeContinuousTime = Mathf.Clamp(BassQuakeContinuousTime, 0, main.damCalc.actionTimeMaximum);
            }

            // Called every update so the effect also turns off right after a reset.
            SyncBassQuakeEffect();
        }

        public void SyncBassQuakeEffect()
        {
            // Finds the combat character for party index 1, whoever is active.
            CombatCharacter chosen = main.chars.Find(cc => cc.PartyChar != null && cc.PartyChar.characterIndex == 1);
            if (chosen != null)
            {
                // The effect is shown only while the timer sits at the action time maximum.
                chosen.bassQuakeEffect.SetActive(BassQuakeContinuousTime >= main.damCalc.actionTimeMaximum);
            }
        }

        /// <summary>
        /// Returns 0 when the character lacks the PatchLeech patch.
        /// </summary>
        public float PatchLifeLeechPercent(CombatCharacter ch)
        {
            if (ch.PartyChar.FindPatchByProperty("PatchLeech") != null)
                return patchLifeLeechPercent; // Percentage of life per turn

            return 0;
        }

        // Karma Chameleon
        public void BeatCounter(ActionInterruption interr, CombatCharacter activeChar)
        {
            // Counters only hits on this character from enemy performers that deal damage. A
            // counter is never countered again, because isCounter is set on it.
            if (!activeChar.PartyChar.IsDeadOrParalyzed() 
                && activeChar.PartyChar.FindPatchByProperty("BeatCounter") != null
                && !interr.isCounter
                && interr.targets.Contains(activeChar.WorldComb)
                && interr.performer.team == TeamLuke.Enemy
                && ArticyEnums.EnumAccessors.GetDamageHealing(interr.action) == ArticyEnums.DamageHealing.Damage)
            {
                // The counter is performed by this character against the original performer, using
                // the action slot of the first equipped mod.
                ActionInterruption counter = new ActionInterruption();
                counter.performer = activeChar.WorldComb;
                counter.singleTarget = interr.performer;
                counter.equipment = activeChar.PartyChar.EquippedMods[0];
                counter.action = DialogueManager.MasterDatabase.GetSlot(counter.equipment, "Action");
                // Marking the counter keeps it from triggering another counter.
                counter.isCounter = true;
                // Queued as a post-interruption, so it runs after the enemy's action.
                interr.postInterruptions.Add(counter);
            }
        }

        /// <summary>
        /// With PetUpgrade equipped, the pet's "UpgradedForm" slot is returned; otherwise the pet
        /// is returned unchanged.
        /// </summary>
        public Item CheckUpgradedPet(Item pet)
        {
            if (main.party.IsPatchPropertyEquipped("PetUpgrade"))
            {
                return DialogueManager.MasterDatabase.GetSlot(pet, "UpgradedForm");
            }
            else { return pet; }
        }


        /// <summary>
        /// Example: with PetUpgrade equipped, "Bite" becomes "Bite Boosted".
        /// </summary>
        public string AppendBoosted(string actionName)
        {
            if (main.party.IsPatchPropertyEquipped("PetUpgrade"))
            {
                return string.Concat(actionName, " Boosted");
            }
            else { return actionName; }
        }

        public void ShieldedPetMeasure(ActionInterruption interr)
        {
            if (!main.party.IsPatchPropertyEquipped("PetUpgrade"))
                return;

            // Walks from the action to its stave action, then to its measure effect, then to that
            // effect's "PetSlot"; a missing link leaves the action unchanged.
            Item staveAction = DialogueManager.MasterDatabase.GetSlot(interr.action, "StaveActionSlot");
            if (staveAction == null)
                return;

            Item measureEffect = DialogueManager.MasterDatabase.GetSlot(staveAction, "MeasureEffect");
            if (measureEffect == null)
                return;

            if (DialogueManager.MasterDatabase.GetSlot(measureEffect, "PetSlot") != null)
            {
                // Example: an action named "Guard" is replaced by the item named "Guard Shielded".
                interr.action = DialogueManager.MasterDatabase.GetItem(interr.action.Name + " Shielded");
            }
        }

        // PURPLE LIGHTNING
        public void PurpleLightningRoll(ActionInterruption interr, CombatCharacter ch)
        {
            ArticyEnums.UsageTargeting targeting = ArticyEnums.EnumAccessors.GetUsageTargeting(interr.action);
            // The HasExecuted flag limits this to one roll per interruption, even if the hook is
            // called again for it.
            if (!interr.hasExecuted.Contains(ActionInterruption.HasExecutedType.PurpleLightning) 
                && ch != null && ch.PartyChar.FindPatchByProperty("PurpleLightning") != null)
            {
                if (targeting == ArticyEnums.UsageTargeting.All || targeting == ArticyEnums.UsageTargeting.Single)
                {
                    if (MathHelper.RNGRoll(purpleLightningChance))
                    {
                        // The flag is added only on a successful roll, so a failed roll can be
                        // tried again later on the same interruption.
                        interr.Chain(DialogueManager.MasterDatabase.GetItem(purpleLightningActionName));
                        interr.hasExecuted.Add(ActionInterruption.HasExecutedType.PurpleLightning);
                    }
                }
            }
        }



        public void HypeHealRoll(ActionInterruption interr, CombatCharacter ch)
        {
            ArticyEnums.UsageTargeting targeting = ArticyEnums.EnumAccessors.GetUsageTargeting(interr.action);
            // Same once-per-interruption guard and roll as Purple Lightning, using the HypeHeal
            // patch and action.
            if (!interr.hasExecuted.Contains(ActionInterruption.HasExecutedType.HypeHeal) 
                && ch != null && ch.PartyChar.FindPatchByProperty("HypeHeal") != null)
            {
                if (targeting == ArticyEnums.UsageTargeting.All || targeting == ArticyEnums.UsageTargeting.Single)
                {
                    if (MathHelper.RNGRoll(hypeHealChance))
                    {
                        interr.Chain(DialogueManager.MasterDatabase.GetItem(hypeHealActionName));
                        interr.hasExecuted.Add(ActionInterruption.HasExecutedType.HypeHeal);
                    }
                }
            }
        }

        // Beat Barry
        public void BarryClubRoll(ActionInterruption interr, CombatCharacter ch)
        {
            // Beat only
            if (!interr.hasExecuted.Contains(ActionInterruption.HasExecutedType.BarryClub) 
                && ch != null && ch.PartyChar.FindPatchByProperty("BeatBarry") != null && interr.equipment != null &&
                (Core.CoreHelper.GetItemType(interr.equipment) == ArticyEnums.ItemType.Beat 
                 || Core.CoreHelper.GetItemType(interr.equipment) == ArticyEnums.ItemType.Beat)) 
            {
                // Runs after the guard, which requires the BeatBarry patch and Beat equipment.
                if (MathHelper.RNGRoll(beatBarryChance))
                {
                    // Builds a full follow-up interruption for the same performer, using the
                    // gear's "Action" slot, and adds it to the back of the chain.
                    ActionInterruption barryClub = new ActionInterruption();
                    barryClub.performer = interr.performer;
                    barryClub.equipment = DialogueManager.MasterDatabase.GetItem(beatBarryGearName);
                    barryClub.action = DialogueManager.MasterDatabase.GetSlot(barryClub.equipment, "Action");
                    interr.chainedActions.AddToBack(barryClub);
                    interr.hasExecuted.Add(ActionInterruption.HasExecutedType.BarryClub);
                }
            }
        }
        #endregion
    }
}
