/*
 * Runs one combat encounter as a Unity component. Start gathers sibling components and shared
 * objects, fills the character panels in party order and primes the active character's action bar.
 * While the state is ACTIVE and the turn menu is hidden, Update advances player and enemy action
 * bars and pushes enemy actions or a player turn into interruptionQueue when a bar fills. Turn
 * menu callbacks build playerAction, which can chain several steps, and hand it to targeting.
 * ApplyAction resolves performingAction into damage, life leech and glam. HandleDeath gathers EXP,
 * money and beat drops for the victory window, and SetState locks in DONE once game over, victory
 * or escape is reached.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using PixelCrushers.DialogueSystem;
using Global.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Combat
{
    /// <summary>
    /// The Animator's turn menu states and parameters ("Waiting", "Queueing", "MixMenu",
    /// "MixIndex") are read and written throughout, so the component must exist.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class CombatMain : MonoBehaviour
    {
        /// <summary>
        /// Start assigns this directly; after that it changes only through SetState, which never
        /// leaves DONE.
        /// </summary>
        public State state { get; private set; }

        #region References

        /// <summary>
        /// Filled in Start from CommonObjects; it supplies glam limits, the initial bar offset
        /// range and the damage formulas.
        /// </summary>
        [NonSerialized] public Core.StatDamageCalculator damCalc;

        /// <summary>
        /// playerStave also becomes the active action bar's StaveRef in Start; both staves have
        /// their locks cleared when a key-holding enemy dies.
        /// </summary>
        public Stave playerStave;
        public Stave enemyStave;
        public Performances perfs;
        
        /// <summary>
        /// Both totals grow in HandleDeath for each dying enemy and are paid out by ApplyRewards.
        /// </summary>
        private int totalEXPReward;
        private int totalMoneyReward;
        /// <summary>
        /// Distinct beat items dropped this fight; HandleDeath skips a beat already in the list.
        /// </summary>
        private List<Item> beats;
        /// <summary>
        /// ChangeGlam keeps this within damCalc.glamMin and glamMax; Start sets it to 0.
        /// </summary>
        private int glam;
        /// <summary>
        /// Start defaults this to VICTORY; GameOver, Victory and RunAway overwrite it, and
        /// ExitCombat passes it to the bridge.
        /// </summary>
        private ExitState exitState;
        
        // -------------------------------------------------------------

        public Party party { get; private set; }
        /// <summary>
        /// party and inventory come from CommonObjects; the other references below are components
        /// on this GameObject, all fetched in Start.
        /// </summary>
        public Inventory inventory { get; private set; }
        /// <summary>
        /// The active character's own bar, not a component here; Update advances it and watches it
        /// fill to queue the player turn.
        /// </summary>
        public ActionBar actionBar { get; private set; }
        public InterruptionQueue interruptionQueue { get; private set; }
        public Swapping swapping { get; private set; }
        public Targeting targeting { get; private set; }
        public SpecialProperties special { get; private set; }
        public Pets pets { get; private set; }
        public EffectAnims effectAnims { get; private set; }
        public CombatEnemyAI ai { get; private set; }
        public Animator turnMenuAnim { get; private set; }

        /// <summary>
        /// Provides CurrentTroop for cutscenes and run-in flags, and receives exitState in
        /// ExitCombat.
        /// </summary>
        public FieldCombatBridge bridge { get; private set; }

        /// <summary>
        /// Start fills one entry per party member, so the list needs at least that many. After
        /// sorting by order, GetActiveChar indexes it with party.ActiveIndex(), so each panel's
        /// order must match its party index.
        /// </summary>
        public List<CombatCharacter> chars;

        public Combat.UI.CombatUI ui;

        public float enemySwapDuration;

        public string playerTurnFMODNick;

        #endregion

        #region Runtime Variables

        // Whether the player takes an action is determined by whether this value is not null
        private ActionInterruption playerAction;
        /// <summary>
        /// Returns the newest step of the chain, so menu callbacks always edit the step being
        /// built. With two chained actions it returns chainedActions[1]; with none it returns the
        /// root playerAction.
        /// </summary>
        private ActionInterruption LastPlayerAction
        {
            get
            {
                if (playerAction.chainedActions.Count > 0)
                {
                    return playerAction.chainedActions[playerAction.chainedActions.Count - 1];
                }

                return playerAction;
            }
        }

        // The action that is being executed right now; this is how we keep track of that status
        public ActionInterruption performingAction { get; set; }
        /// <summary>
        /// Loaded in Start by the serialized item names; EscapeClick uses the first, and
        /// ApplyAction passes the second to Damage when life leech heals the performer.
        /// </summary>
        private Item escapeAction;
        private Item lifeLeechHealAction;

        /// <summary>
        /// Last frame's bar fullness, so a player turn is queued once per fill rather than every
        /// frame the bar stays full.
        /// </summary>
        private bool prevActionBarFull;
        /// <summary>
        /// When false, CheckDoneStates still detects game over but never declares victory.
        /// </summary>
        private bool victoryCheckEnabled;

        #endregion

        #region Init and Update

        /// <summary>
        /// Order matters here: chars must be initialized before GetActiveCharCombatant can return
        /// the bar, and ResetTimer needs both actionBar and turnMenuAnim assigned.
        /// </summary>
        private void Start()
        {
            state = State.PAUSED;
            exitState = ExitState.VICTORY;
            prevActionBarFull = false;

            party = CommonObjects.GetParty();
            inventory = CommonObjects.GetInventory();
            interruptionQueue = GetComponent<InterruptionQueue>();
            swapping = GetComponent<Swapping>();
            targeting = GetComponent<Targeting>();
            special = GetComponent<SpecialProperties>();
            pets = GetComponent<Pets>();
            effectAnims = GetComponent<EffectAnims>();
            ai = GetComponent<CombatEnemyAI>();
            damCalc = CommonObjects.GetDamageCalc();
            turnMenuAnim = GetComponent<Animator>();

            ResetPlayerAction();
            totalEXPReward = 0;
            totalMoneyReward = 0;
            escapeAction = DialogueManager.MasterDatabase.GetItem(escapeActionItemName);
            lifeLeechHealAction = DialogueManager.MasterDatabase.GetItem(lifeLeechActionItemName);

            victoryCheckEnabled = true;
            glam = 0;
            // The glam bar starts empty and stays hidden unless the party has glam unlocked.
            ui.glamBar.SetDestination(0, damCalc.glamMax);
            ui.glamBar.GetComponent<Animator>().SetBool("Hidden", !party.IsGlamUnlocked());
            beats = new List<Item>();

            bridge = CommonObjects.GetFieldCombatBridge();

            {
                // Instantiate character panels
                int startIndex = party.ActiveIndex();
                // j is the panel slot; k walks party indices starting at the active one.
                int j = 0;
                int k = startIndex;
                // Stops when NextChar returns to startIndex, so NextChar must cycle through the
                // party. If it visits 1, 2, 0 from active index 1, panels 0, 1 and 2 receive party
                // chars 1, 2 and 0.
                do
                {
                    var character = party.Chars[k];
                    chars[j].Init(character);
                    k = party.NextChar(k);
                    ++j;
                } while (k != startIndex);

                // Puts the panels back in their serialized order after the fill above.
                chars.Sort((CombatCharacter c1, CombatCharacter c2) => c1.order.CompareTo(c2.order));
            }
            
            // No need to call SetActiveChar() here because the bridge already set up the character with that
            actionBar = GetActiveCharCombatant().actionBar;

            ResetTimer();
            actionBar.SliderRef = ui.playerActionBar;
            actionBar.StaveRef = playerStave;
            actionBar.Init();
            // Gives the first bar a random starting time between the x and y of the range instead
            // of the reset value; the next line pushes that onto the slider.
            actionBar.ActionTime = UnityEngine.Random.Range(damCalc.initialCharTimeOffsetRange.x, damCalc.initialCharTimeOffsetRange.y);
            actionBar.SyncSliderPositionOnUI();

            ui.LoadPlayerStaveIcon(party.ActiveChar().articyChar, party.ActiveChar().GetClass());
        }

        /// <summary>
        /// Swap checks, panel updates and critical health run every frame, paused or not; time,
        /// stats and regen advance only in the guarded block.
        /// </summary>
        private void Update()
        {
            // Check for whether players wants to swap characters in combat
            swapping.CheckSwaps();
            swapping.SyncSwappingEnabled();
            ui.UpdateCharacterPanels();

            foreach (var character in targeting.GetPresentChars())
            {
                character.SyncCriticalHealth();
            }
            
            // Only allow this if the game is active and the player isn't in the turn menu
            if (state == State.ACTIVE && !IsPlayerTurnMenuShowing())
            {
                // Increment player time
                actionBar.UpdateTime(UnityEngine.Time.deltaTime, GetActiveCharCombatant());
                pets.UpdateCurrentPet();

                // Increment enemy time
                foreach (var enemy in targeting.GetEnemies())
                {
                    var worldComb = enemy.WorldComb;
                    var bar = worldComb.actionBar;
                    bar.UpdateTime(UnityEngine.Time.deltaTime, worldComb);
                    // Resetting the timer before choosing keeps a full bar from queueing the same
                    // enemy again next frame; dead enemies with full bars queue nothing.
                    if (bar.IsFull() && !enemy.CombatantRef.IsDead())
                    {
                        worldComb.luminousKidCooldown = false;
                        bar.ResetTimer();
                        var action = enemy.ChooseTurnAction();
                        // Performance actions first ask perfs to queue a bar clear, then the
                        // action itself is queued.
                        if (action.IsPerformance())
                        {
                            perfs.QueueBarClearIfNeeded(action);
                        }
                        interruptionQueue.QueueInterruption(action);
                    }
                }

                // Stats are recomputed before regen so this frame's regen uses current maxima.
                RecomputeAllStats();

                party.RegenAllHype();
                party.RegenAllLife();

                var nowFull = actionBar.IsFull();

                // On rising edge, queue a player turn
                if (!prevActionBarFull & nowFull)
                {
                    PlayerTurnInterruption playerTurn = new PlayerTurnInterruption(this);
                    interruptionQueue.QueueInterruption(playerTurn);
                }

                prevActionBarFull = nowFull;
            }

            // Cleared whenever the bar is not full, even while paused or in the menu.
            if (!actionBar.IsFull())
            {
                turnMenuAnim.SetBool("ActionBarFull", false);
            }
        }

        /// <summary>
        /// Dead party members are skipped. Party members take the active actionBar as an argument;
        /// enemies and pets recompute on their own.
        /// </summary>
        public void RecomputeAllStats()
        {
            foreach (var enemy in targeting.GetEnemies())
            {
                enemy.RecomputeStats();
            }

            foreach (var character in party.Chars)
            {
                if (!character.CombatantRef.IsDead())
                {
                    character.RecomputeStats(actionBar);
                }
            }

            pets.RecomputeStats();
        }

        /// <summary>
        /// Any layer 0 state other than Waiting or Queueing counts as the menu showing, which also
        /// stops time in Update.
        /// </summary>
        public bool IsPlayerTurnMenuShowing()
        {
            // Check if it's performing field combat anims by seeing if the player is not waiting and not queueing
            return !turnMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("Waiting") &&
                   !turnMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("Queueing");
        }

        #endregion

        #region Player

        #endregion

        #region Enemy

        #endregion

        #region State and Flow Control

        /// <summary>
        /// A present character counts as standing unless it is Dead or Paralyzed; Dying still
        /// counts. With no present characters this returns true.
        /// </summary>
        public bool GameOverCheck()
        {
            foreach (var character in targeting.GetPresentChars())
            {
                // Once we find one character on our team is alive, we are good
                if (character.WorldComb.deathState != DeathState.Dead && !character.PartyChar.Paralyzed)
                {
                    return false; // no game over
                }
            }

            return true; // game over
        }

        /// <summary>
        /// Enemies removed by HandleDeath are no longer returned by GetEnemies, and enemies whose
        /// IsCheckVictory is false never block victory. An empty enemy list means victory.
        /// </summary>
        public bool VictoryCheck()
        {
            var amountAlive = 0;
            foreach (var enemy in targeting.GetEnemies())
            {
                if (enemy.WorldComb.deathState != DeathState.Dead && enemy.IsCheckVictory()) // once we find one enemy on the AI team that is alive, we are good.
                    amountAlive++;
            }

            return amountAlive <= 0; // No one is alive, victory is achieved.
        }

        public void EnableVictoryCheck(bool enable)
        {
            victoryCheckEnabled = enable;
        }

        /// <summary>
        /// Game over is tested first, so if both conditions hold the game over wins.
        /// </summary>
        public void CheckDoneStates()
        {
            if (GameOverCheck())
            {
                GameOver();
                return;
            }

            if (victoryCheckEnabled && VictoryCheck())
            {
                Victory();
                return;
            }
        }

        public void GameOver()
        {
            exitState = ExitState.GAMEOVER;
            SetState(State.DONE);
            
            bridge.CurrentTroop.cutscenes.gameOverCutscene.SetActive(true);
        }

        /// <summary>
        /// Each present character's hype is raised to at least MaxHype * (1 -
        /// hypeEscapePercentDeduction) and capped at MaxHype. With MaxHype 100 and 0.2, hype 50
        /// becomes 80 and hype 95 stays 95.
        /// </summary>
        private void Victory()
        {
            exitState = ExitState.VICTORY;
            SetState(State.DONE);
            foreach (var character in targeting.GetPresentChars())
            {
                character.CombatAnimator.SetBool("Victory", true);
                var combatant = character.PartyChar.CombatantRef;
                combatant.CurrentHype = UnityEngine.Mathf.Clamp(
                    combatant.CurrentHype, 
                    combatant.Current.MaxHype * (1 - party.hypeEscapePercentDeduction),
                    combatant.Current.MaxHype);
            }
            
            bridge.CurrentTroop.cutscenes.victoryCutscene.SetActive(true);
            party.ReviveFallenCharacters();
        }

        /// <summary>
        /// DONE is terminal: later calls leave state unchanged. Every call with DONE, even a
        /// repeat, clears and disables exitToTitle.
        /// </summary>
        public void SetState(State st)
        {
            if (state != State.DONE)
                state = st;
            
            if (st == State.DONE)
            {
                exitToTitle.Clear();
                exitToTitle.enabled = false;
            }
        }

        public void PauseCombat()
        {
            SetState(State.PAUSED);
        }

        public void Resume()
        {
            SetState(State.ACTIVE);
        }

        // Resumes combat and finished the interruption
        public void ResumeCombat()
        {
            Resume();
            interruptionQueue.EndCurrentInterruption();
        }

        #endregion

        #region Combat

        /// <summary>
        /// Needs performingAction with its performer, action and targets set. hitCount goes up once
        /// per call, even with an empty target list.
        /// </summary>
        public void ApplyAction()
        {
            // Must increment hit count at the beginning. This is because hit count is used for:
            //  1. Computing the animation order which check the hit count for counters
            //  2. Computing the whether dodge bonus investors is applied based on the hit count
            performingAction.hitCount++;
            
            // Store totalDamageDealt for lifeleech and glam calculation
            var totalDamageDealt = 0f;

            var targetList = performingAction.targets;

            // This will be null if a player is not performing the turn
            var performerComb = performingAction.performer.GetComponent<CombatCharacter>();
            if (performerComb != null)
            {
                special.LuminousKid(performingAction, performerComb);
            }

            foreach (var target in targetList)
            {
                if (performerComb != null)
                {
                    // These per-target steps rerun for every target, so the performer's stats and
                    // rolls are refreshed before each hit.
                    performerComb.PartyChar.RecomputeStats(actionBar, performingAction.isCounter);
                    special.KurticalHitRoll(performingAction, performerComb, target);
                    special.DamageDealtPerNegPatch(performingAction, performerComb);
                    special.DamageTakenPerPos(performingAction, performerComb);
                }
                
                special.DamageDealtPerNegAction(performingAction);
                special.DamageDealtPerNeutralAction(performingAction);

                // Runs after the special modifiers above so ComputeDamage sees the modified
                // current stats.
                damCalc.RecomputeCurrent(performingAction.performer.CombatantRef);

                {
                    var swappableEnemy = target.GetComponent<SwappableEnemy>();
                    if (swappableEnemy != null)
                    {
                        // A swappable enemy target gets its base stats reloaded from its own item,
                        // and the parent recomputes with a flag that is true when that enemy is
                        // not the active one; the SetActiveEnemyStats loop after the targets runs
                        // on every enemy.
                        target.CombatantRef.Base = party.statsCache.LoadFromItem(swappableEnemy.EnemyItem);
                        swappableEnemy.ParentEnemy.RecomputeStats(!swappableEnemy.ParentEnemy.IsSwappableEnemyActive(swappableEnemy));
                    }
                    
                    var targetCombatant  = target.CombatantRef;
                    var performerCombatant  = performingAction.performer.CombatantRef;
                    // Actual damage calculation...
                    var formulaArgs = new FormulaArgs();
                    formulaArgs.performer = performerCombatant;
                    formulaArgs.target = targetCombatant;
                    formulaArgs.action = performingAction.action;
                    // Actions with no equipment use the Mod item type in the formula.
                    formulaArgs.typeName = performingAction.equipment == null ? ArticyEnums.ItemType.Mod : CoreHelper.GetItemType(performingAction.equipment);
                    formulaArgs.applyDamageCap = true;
                    formulaArgs.showDamageNumbers = true;
                    var finalDam = damCalc.ComputeDamage(formulaArgs);
                    
                    totalDamageDealt += finalDam;

                    // The int cast drops the fraction for the hit (12.7 deals 12), but
                    // totalDamageDealt keeps 12.7 for life leech.
                    target.Damage((int)finalDam, performingAction.action, ui.normalDamageTemplate, showDamageNumbers:formulaArgs.showDamageNumbers);
                }
            }

            foreach (var enemy in targeting.GetEnemies())
            {
                enemy.SetActiveEnemyStats();
            }

            // Apply no-actual-damage LifeLeech
            var usageTargeting = ArticyEnums.EnumAccessors.GetUsageTargeting(performingAction.action);
            // Only damage actions aimed at All or Single leech. The rate is the action's LifeLeech
            // plus any patch bonus for player performers. For three hits of 40 and a rate of 0.25,
            // 120 * 0.25 = 30 goes to the performer through Damage with lifeLeechHealAction.
            if (ArticyEnums.EnumAccessors.GetDamageHealing(performingAction.action) == ArticyEnums.DamageHealing.Damage &&
                (usageTargeting == ArticyEnums.UsageTargeting.All || 
                 usageTargeting == ArticyEnums.UsageTargeting.Single))
            {
                // Normal life leech; no hit count multiplier
                var lifeLeechBonusPercent = 0f;
                if (performerComb != null)
                {
                    lifeLeechBonusPercent = special.PatchLifeLeechPercent(performerComb);
                }
                var lifeLeech = performingAction.action.LookupFloat("LifeLeech") + lifeLeechBonusPercent;
                if (lifeLeech > 0)
                {
                    var healAmount = totalDamageDealt * lifeLeech;
                    performingAction.performer.Damage((int) healAmount, lifeLeechHealAction, ui.normalDamageTemplate,
                        showDamageNumbers:true);
                }
            }

            // Glam is gained once per action, not per target, and only when a player character
            // performs with performances unlocked; ChangeGlam clamps the result.
            if (party.IsPerformanceUnlocked() && performerComb != null)
            {
                // Normal glam gain; no hit count multiplier
                var normalGlamAmount = performingAction.action.LookupInt("GlamAmount");
                // Glam buff
                normalGlamAmount = damCalc.ApplyMoreGlam(normalGlamAmount, performerComb.PartyChar);
                ChangeGlam(normalGlamAmount);
            }
            
            // These rolls run even when the performer is not a CombatCharacter, with performerComb
            // null.
            special.PurpleLightningRoll(performingAction, performerComb);
            special.HypeHealRoll(performingAction, performerComb);
            special.BarryClubRoll(performingAction, performerComb);
        }

        /// <summary>
        /// Forwards to the performing enemy; nothing happens when the performer has no Enemy
        /// component.
        /// </summary>
        public void SummonMinionsNonEvent()
        {
            var enemyGot = Logging.GetComponent<Enemy>(performingAction.performer.gameObject);
            if (enemyGot != null)
            {
                enemyGot.SummonMinionsNonEvent();
            }
        }
        
        public void SummonMinionNonEvent(int index)
        {
            var enemyGot = Logging.GetComponent<Enemy>(performingAction.performer.gameObject);
            if (enemyGot != null)
            {
                enemyGot.SummonMinionNonEvent(index);
            }
        }

        /// <summary>
        /// For glam 90, max 100 and amount 25, glam becomes 100; negative amounts stop at glamMin.
        /// The UI is updated each time.
        /// </summary>
        public void ChangeGlam(int amount)
        {
            glam = Mathf.Clamp(glam + amount, damCalc.glamMin, damCalc.glamMax);
            ui.SetGlam(glam, damCalc.glamMax);
        }

        public bool IsGlamFull()
        {
            return glam >= damCalc.glamMax;
        }

        /// <summary>
        /// The new empty step becomes LastPlayerAction, so the performer is set on it rather than
        /// on the root.
        /// </summary>
        public void AddPlayerAction()
        {
            var action = new ActionInterruption();
            playerAction.chainedActions.AddToBack(action);
            SetPerformerActiveChar();
        }

        /// <summary>
        /// Replaces the whole action, dropping any chained steps.
        /// </summary>
        public void ResetPlayerAction()
        {
            playerAction = new ActionInterruption();
            playerAction.resetPlayerTurn = true;
        }

        /// <summary>
        /// Resets the active bar and fires the Restart trigger on the turn menu animator.
        /// </summary>
        public void ResetTimer()
        {
            actionBar.ResetTimer();
            turnMenuAnim.SetTrigger("Restart");
        }

        public void SetPerformerActiveChar()
        {
            LastPlayerAction.performer = GetActiveCharCombatant();
        }

        /// <summary>
        /// Uses the immediate queue rather than QueueInterruption; a performance then also starts
        /// the full performance sequence.
        /// </summary>
        public void QueuePlayerAction()
        {
            interruptionQueue.QueueImmediateInterruption(playerAction);
            if (playerAction.IsPerformance())
            {
                perfs.FullPerformanceSequence(playerAction);
            }
        }

        public void SetSingleTarget(WorldCombatant target)
        {
            LastPlayerAction.singleTarget = target;
        }

        #endregion

        #region Common Object Accessors

        /// <summary>
        /// Indexes by party index, relying on the sort in Start lining panels up with party order.
        /// </summary>
        public CombatCharacter GetActiveChar()
        {
            return chars[party.ActiveIndex()];
        }

        public WorldCombatant GetActiveCharCombatant()
        {
            return chars[party.ActiveIndex()].WorldComb;
        }

        #endregion

        #region Player Actions Callbacks

        // Called from TurnMenuList
        private void AddToPlaylist(Combat.UI.TurnMenuItem.Data data)
        {
            ui.playlistContainer.SetActive(true);
            ui.playlistMenuItems[playerAction.chainedActions.Count].Load(data.title, data.sprite, data.animBoolParam);
        }

        /// <summary>
        /// A mix mod only opens the mix menu at index 0 and stores its hype cost on the root, then
        /// returns without targeting. Any other mod fills LastPlayerAction. If the mix menu is open
        /// at index 0, the stored root cost replaces this mod's own cost.
        /// </summary>
        public void ModClick(Combat.UI.TurnMenuItem.Data data)
        {
            var mod = data.item;
            var performer = party.ActiveChar();
            var hypeCost = CoreHelper.GetHypeCost(mod, performer);
            if (special.IsMix(mod))
            {
                turnMenuAnim.SetBool("MixMenu", true);
                turnMenuAnim.SetInteger("MixIndex", 0);
                playerAction.hypeCost = CoreHelper.GetHypeCost(mod, performer);
                return;
            }

            LastPlayerAction.equipment = mod;
            LastPlayerAction.originalEquipment = mod;
            LastPlayerAction.action = DialogueManager.MasterDatabase.GetSlot(mod, "Action");

            AddToPlaylist(data);

            if (turnMenuAnim.GetBool("MixMenu") && turnMenuAnim.GetInteger("MixIndex") == 0)
            {
                hypeCost = playerAction.hypeCost;
            }

            targeting.BeginTargeting(LastPlayerAction, hypeCost, 0);
            Global.UI.UIHelper.SelectObject(null);
        }

        /// <summary>
        /// Works on the root playerAction, not the last chained step, with no hype or stock cost.
        /// </summary>
        public void PerformanceClick(Combat.UI.TurnMenuItem.Data data)
        {
            AddToPlaylist(data);
            var performer = party.ActiveChar();
            perfs.SetPerformanceInfo(playerAction);
            targeting.BeginTargeting(playerAction, 0, 0);
            Item perfButton = DialogueManager.MasterDatabase.GetItem("[Turn Menu] Performance Button");
            Combat.UI.TurnMenuItem.Data perfButtonData = Combat.UI.TurnMenuItem.NewData;
            perfButtonData.item = perfButton;
            perfButtonData.title = perfButton.LookupValue("DisplayName");
            perfButtonData.sprite = CommonObjects.GetGlobalSprite(perfButton, "IconSlot");
            Global.UI.UIHelper.SelectObject(null);
        }

        /// <summary>
        /// Merch items cost no hype; the item's StockCost goes to targeting as the third argument.
        /// </summary>
        public void MerchClick(Combat.UI.TurnMenuItem.Data data)
        {
            AddToPlaylist(data);

            LastPlayerAction.action = DialogueManager.MasterDatabase.GetSlot(data.item, "Action");
            LastPlayerAction.equipment = data.item;
            LastPlayerAction.originalEquipment = data.item;
            targeting.BeginTargeting(LastPlayerAction, 0, data.item.LookupInt("StockCost"));
            Global.UI.UIHelper.SelectObject(null);
        }

        /// <summary>
        /// The escape item becomes the root's action, with no hype or stock cost.
        /// </summary>
        public void EscapeClick(Combat.UI.TurnMenuItem.Data data)
        {
            AddToPlaylist(data);
            playerAction.action = escapeAction;
            targeting.BeginTargeting(LastPlayerAction, 0, 0);
        }

        #endregion

        #region Run-away

        /// <summary>
        /// Characters that are active in the hierarchy start offset backward by
        /// runDestinationOffset, and enemies start offset forward. Each then moves back to a marker
        /// left at its scene position over runDuration. The markers share the mover's parent.
        /// </summary>
        public void RunningIn()
        {
            if (bridge.CurrentTroop.playersRunInOnEnter)
            {
                foreach (var character in chars)
                {
                    if (character.gameObject.activeInHierarchy)
                    {
                        var destination = new GameObject("RunInDestination");
                        destination.transform.parent = character.transform.parent;
                        destination.transform.position = character.transform.position;
                        character.transform.position -= character.WorldComb.runDestinationOffset;
                        GameObjectHelper.MoveObjectTo(destination, character.gameObject, runDuration);
                    }
                }
            }

            if (bridge.CurrentTroop.enemiesRunInOnEnter)
            {
                foreach (var enemy in targeting.GetEnemies())
                {
                    var destination = new GameObject($"{enemy.gameObject.name}{enemy.SuffixLetter}RunDestination");
                    destination.transform.parent = enemy.transform.parent;
                    destination.transform.position = enemy.transform.position;
                    enemy.transform.position += enemy.WorldComb.runDestinationOffset;
                    GameObjectHelper.MoveObjectTo(destination, enemy.gameObject, runDuration);
                }
            }
        }

        [SerializeField] private float runDuration;

        /// <summary>
        /// Only living characters move off. Fallen ones are revived before the escape hype
        /// deduction, then combat is forced to DONE with the ESCAPED exit state.
        /// </summary>
        public void RunAway()
        {
            foreach (var character in targeting.GetLivingChars())
            {
                var destination = new GameObject("RunDestination");
                destination.transform.parent = character.transform;
                destination.transform.position = character.transform.position - character.WorldComb.runDestinationOffset;
                GameObjectHelper.MoveObjectTo(destination, character.gameObject, runDuration);
            }
            
            // Activate escape cutscene
            bridge.CurrentTroop.cutscenes.runCutscene.SetActive(true);
            // Revive fallen
            party.ReviveFallenCharacters();
            // Deduct Hype
            party.DeductEscapeHype();
            exitState = ExitState.ESCAPED;
            SetState(State.DONE); // Force ending combat
            turnMenuAnim.SetTrigger("Done");
        }

        [SerializeField] private ExitToTitle exitToTitle;
        
        /// <summary>
        /// The bridge receives the exit state first, then every party member, not just those
        /// present, runs its own ExitCombat.
        /// </summary>
        public void ExitCombat()
        {
            bridge.ExitCombat(exitState);
            foreach (var character in party.Chars)
            {
                character.ExitCombat();
            }
        }

        #endregion

        #region Enemy EXP Level Scaling

        /// <summary>
        /// The offset is clamped to -3..3 and shifted to an index of 0..6, so enemyEXPLevelScaling
        /// needs at least seven entries. For enemy level 12 and party level 10 the index is 5; for
        /// level 20 the clamp gives 6. FullExpOverride uses the last entry. A scale of 0.5 and a
        /// reward of 15 gives CeilToInt(7.5) = 8.
        /// </summary>
        private int GetEnemyEXPLevelScaled(Enemy enemy)
        {
            var scaleOffset = enemy.CombatantRef.Level - party.level;
            scaleOffset = UnityEngine.Mathf.Clamp(scaleOffset, -3, 3);
            var expScale = party.enemyEXPLevelScaling[scaleOffset + 3];

            // For fully full reward enemies
            if (enemy.enemyItem.LookupBool("FullExpOverride"))
            {
                expScale = party.enemyEXPLevelScaling[party.enemyEXPLevelScaling.Count - 1];
            }

            return UnityEngine.Mathf.CeilToInt(expScale * enemy.GetEXPReward());
        }

        #endregion

        #region Graphics
        
        [SerializeField] private string escapeActionItemName;
        [SerializeField] private string lifeLeechActionItemName;

        #endregion


        /// <summary>
        /// Pre-death is added before death so counters can resolve first. Both interruptions share
        /// the same targets list. With a parent interruption they run as its post-interruptions;
        /// otherwise they go on the normal queue.
        /// </summary>
        public void QueueDeath(List<WorldCombatant> targets, ActionInterruption interr)
        {
            // This is so we can do pre-death behavior (counters)
            var preDeathInterr = new PreDeathInterruption();
            preDeathInterr.targets = targets;
            var deathInterr = new DeathInterruption();
            deathInterr.targets = targets;
            if (interr != null)
            {
                interr.postInterruptions.Add(preDeathInterr);
                interr.postInterruptions.Add(deathInterr);
            }
            else
            {
                interruptionQueue.QueueInterruption(preDeathInterr);
                interruptionQueue.QueueInterruption(deathInterr);
            }
        }

        public void HandlePreDeath(List<WorldCombatant> targets)
        {
            foreach (var target in targets)
            {
                target.PreDeath();
            }
        }

        /// <summary>
        /// Coroutine in passes: mark and process each target, play and await death animations,
        /// queue a swap if needed, despawn minions, play beat drops, and finally mark every target
        /// Dead.
        /// </summary>
        public IEnumerator HandleDeath(List<WorldCombatant> targets)
        {
            var actualTargets = new List<WorldCombatant>();
            var dropEnemies = new List<Enemy>();
            var playerDown = false;
            
            for (int i = 0; i < targets.Count; i++)
            {
                // Check to see if we've already processed this target
                // This is necessary because of aggregate target actions
                var target = targets[i];
                // Targets already Dying or Dead are skipped, so a target listed twice or already
                // handled by another death interruption gains no second reward.
                if (target.deathState == DeathState.Dying || target.deathState == DeathState.Dead)
                    continue;

                target.deathState = DeathState.Dying;
                
                switch (target.team)
                {
                    case TeamLuke.Player:
                        // Only the active character going down triggers the swap later; other
                        // party members just wait through the animations.
                        if (target == GetActiveCharCombatant())
                        {
                            playerDown = true;
                        }
                        break;
                    case TeamLuke.Enemy:
                        var enemyScript = Logging.GetComponent<Enemy>(target.gameObject);
                        targeting.RemoveEnemy(enemyScript);
                        dropEnemies.Add(enemyScript);
                        enemyScript.Die();
                        // EXP is level-scaled per enemy, while gold is taken as the enemy reports
                        // it.
                        totalEXPReward += GetEnemyEXPLevelScaled(enemyScript); 
                        totalMoneyReward += enemyScript.GetGoldReward();

                        var beatName = enemyScript.BeatDropRoll();
                        if (!string.IsNullOrEmpty(beatName))
                        {
                            var beatDrop = DialogueManager.MasterDatabase.GetItem(beatName);
                            // A drop animation is only played for a beat not yet collected; a
                            // repeated beat adds neither the item nor the animation.
                            if (!beats.Contains(beatDrop))
                            {
                                beats.Add(beatDrop);
                                actualTargets.Add(target);
                            }
                        }

                        // Living minions are queued on the immediate queue in their own death
                        // interruption.
                        if (enemyScript.killMinionsOnDeath)
                        {
                            var minions = enemyScript.GetLivingMinions();
                            if (minions.Count > 0)
                            {
                                var minionDeath = new DeathInterruption();
                                minionDeath.targets = minions;
                                interruptionQueue.QueueImmediateInterruption(minionDeath);
                            }
                        }
                        
                        // Show the key on death
                        if (enemyScript.HasKey)
                        {
                            enemyScript.EnableKey(false);
                            ui.keyUI.gameObject.SetActive(true);
                            // The coroutine pauses here until both staves finish clearing locks,
                            // with the key UI shown meanwhile.
                            yield return enemyStave.ClearAllLocks();
                            yield return playerStave.ClearAllLocks();
                            ui.keyUI.gameObject.SetActive(false);
                        }
                        break;
                }
            }
            
            // Every target in the list plays Death.
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<Animator>().Play("Death");
            }

            // Wait for the animations to fully finish
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < targets.Count; i++)
            {
                yield return new WaitUntil(() =>
                    AnimatorHelper.IsAnimationFinished(
                        targets[i].GetComponent<Animator>()));
            }

            // Player got knocked out after done with nonsense lol
            if (!party.IsAllDeadOrParalyzed() && playerDown)
            {
                interruptionQueue.QueueImmediateInterruption(new PlayerSwapInterruption(1));
            }

            foreach (var dropEnemy in dropEnemies)
            {
                dropEnemy.MinionDespawn();
            }

            // Play drops; this is needed to not override the animations of anyone for drops
            for (int i = 0; i < actualTargets.Count; i++)
            {
                var target = actualTargets[i];
                if (i < actualTargets.Count-1)
                {
                    StartCoroutine(effectAnims.WaitForDrop(target, "BeatFind"));
                    continue;
                }

                yield return effectAnims.WaitForDrop(target, "BeatFind");
            }

            // Change all statuses to finished
            foreach (var target in targets)
            {
                target.deathState = DeathState.Dead;
            }
        }
        
        /// <summary>
        /// The boosted totals are written back into the fields, so ApplyRewards pays the boosted
        /// amounts when called after this.
        /// </summary>
        public void ShowVictoryWindow()
        {
            totalEXPReward = special.ApplyMoreEXP(totalEXPReward);
            totalMoneyReward = special.ApplyMoreMoney(totalMoneyReward);
            ui.victoryWindow.Show(totalEXPReward, totalMoneyReward, beats);
        }

        public void ApplyRewards()
        {
            party.GainEXP(totalEXPReward);
            party.ChangeMoney(totalMoneyReward);
        }

        /// <summary>
        /// BackButton fires on every call. In the mix menu with MixIndex 0 or more, the index drops
        /// by one (0 to -1) and the newest chained step, if any, is removed.
        /// </summary>
        public void GoBack()
        {
            // Mark the animator to send to the previous level
            turnMenuAnim.SetTrigger("BackButton");
            if (turnMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("MixMenu") &&
                turnMenuAnim.GetBool("MixMenu") &&
                turnMenuAnim.GetInteger("MixIndex") >= 0)
            {
                turnMenuAnim.SetInteger("MixIndex", turnMenuAnim.GetInteger("MixIndex")-1);
                if (playerAction.chainedActions.Count > 0)
                {
                    playerAction.chainedActions.RemoveFromBack();
                }
            }
        }
        
        /// <summary>
        /// The performer must have a CombatCharacter for its beat sound string.
        /// </summary>
        public void PlayBeatFMOD()
        {
            CommonObjects.GetFMODSoundEvents()
                .PlayEvent(performingAction.performer.GetComponent<CombatCharacter>().BeatFMODString);
        }

        /// <summary>
        /// ResetPlayerAction comes before SetPerformerActiveChar because it replaces the action the
        /// performer is set on. Combat pauses while the menu shows the active character's equipped
        /// mods.
        /// </summary>
        public void ResetTurnMenu()
        {
            ResetPlayerAction();
            turnMenuAnim.SetBool("MerchMenu", false);
            turnMenuAnim.SetBool("MixMenu", false);
            turnMenuAnim.SetInteger("MixIndex", -1);
            ui.ClearCursors();
            targeting.CleanUp();
            SetPerformerActiveChar();
            PauseCombat();
            var modList = party.ActiveChar().EquippedMods;
            ui.turnMenu.ShowTurnMenu(modList);
        }

        /// <summary>
        /// The first pass counts enemies per item id; the second numbers only ids seen more than
        /// once, in list order starting at 0. For ids 5, 7, 5 the two 5s get GetLetter(0) and
        /// GetLetter(1), and the 7 keeps its suffix.
        /// </summary>
        public void OrderEnemySuffixLetters()
        {
            // must populate through a dictionary first
            var iDByEnemiesCount = new Dictionary<int, int>();
            var iDByEnemiesCountLetters = new Dictionary<int, int>();
            var enemies = targeting.GetEnemies();
            
            foreach (var enemy in enemies)
            {
                var id = enemy.enemyItem.id;
                if (!iDByEnemiesCount.ContainsKey(id))
                {
                    iDByEnemiesCount[id] = 0;
                }

                iDByEnemiesCount[id]++;
            }

            foreach (var enemy in enemies)
            {
                var id = enemy.enemyItem.id;
                if (iDByEnemiesCount[id] > 1)
                {
                    if (iDByEnemiesCountLetters.ContainsKey(id))
                    {
                        iDByEnemiesCountLetters[id]++;
                    }
                    else
                    {
                        iDByEnemiesCountLetters[id] = 0;
                    }

                    enemy.SuffixLetter = MathHelper.GetLetter(iDByEnemiesCountLetters[id]);
                }
            }
        }
    }
}
