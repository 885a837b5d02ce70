/*
 * Builds an enemy combatant from its item data and links it to its WorldCombatant, stave slider
 * and AI routines. Awake creates the Combatant, loads stats and the AI routine name through
 * SetStatsAndAI, and fills life. Start runs later; it clones the slider, places it on the enemy
 * stave and hooks the AI's hit, death, player-turn and init routines. A swappable enemy keeps a
 * base enemyItem and an activeEnemyItem, and SwapTo changes the active child's stats, animator and
 * portrait. Other members read rewards, roll Beat drops, summon and list minions, and rebuild
 * current stats in layers.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using ArticyEnums;
using Pixelplacement;
using Pixelplacement.TweenSystem;
using MathExt = MathHelper;

namespace Combat
{
    [RequireComponent(typeof(WorldCombatant))]
    public class Enemy : MonoBehaviour
    {
        CombatMain main;

        [SerializeField]
        private bool showStaveMarker = true;
        [SerializeField]
        private float enemyStaveOffset;
        [SerializeField]
        private string enemyArticyName;
        /// <summary>
        /// Set by SetStatsAndAI; Start reads it once for event routines, and ChooseTurnAction reads
        /// it on each call.
        /// </summary>
        private string AIRoutine;
        [SerializeField]
        private List<Minion> minions;
        [SerializeField]
        private List<SwappableEnemy> swappableEnemies;
        [SerializeField]
        private GameObject key;
        public Transform keySprite;

        public AIVariables variables { get; private set; }
        public WorldCombatant WorldComb { get; private set; }
        public Core.Combatant CombatantRef { get; private set; }
        public Item enemyItem;
        Item activeEnemyItem; // as opposed to the base enemyItem, this is the item of the active swap enemy
        public int ActiveSwapIndex { get; private set; }

        public bool HasKey { get; set; }
        public string SuffixLetter { get; set; } // Suffix to add to enemy display name

        /// <summary>
        /// One shared parameter object: each event writes its action into interr before calling the
        /// routine, so interr holds the latest event's action.
        /// </summary>
        EnemyAIParameters aiParams;
        EnemyEvents routines;

        public bool killMinionsOnDeath = true;

        /// <summary>
        /// Runs before Start, so AIRoutine and base stats exist when Start fetches routines; life
        /// starts at the MaxLife of the loaded stats.
        /// </summary>
        void Awake()
        {
            main = CommonObjects.GetCombatMain();
            HasKey = false;
            SuffixLetter = "";
            ActiveSwapIndex = 0;
            variables = new AIVariables();
            CombatantRef = new Combatant(CommonObjects.GetDamageCalc().enemyStatCap);
            WorldComb = GetComponent<WorldCombatant>();
            WorldComb.CombatantRef = CombatantRef;
            WorldComb.selfStave = main.enemyStave;
            SetStatsAndAI(enemyArticyName);
            CombatantRef.CurrentLife = CombatantRef.Current.MaxLife;
        }

        void Start()
        {
            WorldComb.actionBar.SliderRef = main.ui.CloneEnemySlider(enemyItem);
            WorldComb.actionBar.SliderRef.gameObject.SetActive(showStaveMarker);
            WorldComb.actionBar.StaveRef = main.enemyStave;
            WorldComb.actionBar.Init();

            // Set initial position
            WorldComb.actionBar.ActionTime = enemyStaveOffset;
            WorldComb.actionBar.SyncSliderPositionOnUI();

            // AI Event setup
            routines = main.ai.GetEnemyEventRoutines(AIRoutine);
            aiParams = new EnemyAIParameters();
            aiParams.enemy = this;
            CombatantRef.OnHitEvent = (action) => {
                aiParams.interr = action;
                routines.onHit?.Invoke(aiParams);
            };

            CombatantRef.OnDeathEvent = OnDeathEvent;
            CombatantRef.OnPlayerTurnEvent = (action) => {
                aiParams.interr = action;
                routines.onPlayerTurn?.Invoke(aiParams);
            };

            // Animate
            if (swappableEnemies.Count > 0)
            {
                WorldComb.AnimatorRef = swappableEnemies[0].GetComponent<Animator>();
            }
            foreach (var enemy in swappableEnemies)
            {
                enemy.Init();
                WorldComb.ChildAnimators.Add(enemy.GetComponent<Animator>());
            }

            // Initial routine on init
            routines.onInit?.Invoke(aiParams);
        }

        /// <summary>
        /// Builds an ActionInterruption with this enemy as performer, because death gives no
        /// incoming action to pass.
        /// </summary>
        void OnDeathEvent()
        {
            aiParams.interr = new ActionInterruption();
            aiParams.interr.performer = WorldComb;
            routines.onDeath?.Invoke(aiParams);
        }

        /// <summary>
        /// Stacks stat layers in order: stave bar effect, then current measure, then the bench
        /// bonus when benched; after that it recomputes current values. The HP status checks
        /// critical before low, so a combatant that is both shows Critical.
        /// </summary>
        public void RecomputeStats(bool benched = false)
        {
            // For core enemy stats, use enemyItem rather than Measure/Stave
            CombatantRef.ResetStatsLayers();
            var commonStatsLayer = main.party.statsCache.LoadFromItem(WorldComb.actionBar.StaveRef.GetBarEffect());
            CombatantRef.AddStatsLayer(commonStatsLayer);
            var measureStatsLayer = main.party.statsCache.LoadFromItem(WorldComb.actionBar.GetCurrentMeasure());
            CombatantRef.AddStatsLayer(measureStatsLayer);
            if (benched)
            {
                var benchStatsLayer = main.party.statsCache.LoadFromItem(CommonObjects.GetParty().benchBonusEnemyItem);
                CombatantRef.AddStatsLayer(benchStatsLayer);
            }
            CommonObjects.GetDamageCalc().RecomputeCurrent(CombatantRef);
            Combat.UI.StaveSlider.HPStatuses currHP = Combat.UI.StaveSlider.HPStatuses.Normal;
            if (CombatantRef.IsCriticalHealth()) currHP = Combat.UI.StaveSlider.HPStatuses.Critical;
            else if (CombatantRef.IsLowHealth()) currHP = Combat.UI.StaveSlider.HPStatuses.Low;
            else currHP = Combat.UI.StaveSlider.HPStatuses.Normal;
            Logging.GetComponent<Combat.UI.StaveSlider>(WorldComb.actionBar.SliderRef.gameObject).SetHPStatus(currHP);
        }

        public ActionInterruption ChooseTurnAction()
        {
            return main.ai.ChooseEnemyAction(AIRoutine, this, WorldComb);
        }

        public void Die()
        {
            WorldComb.actionBar.SliderRef.gameObject.SetActive(false);
        }

        public void MinionDespawn()
        {
            Minion parentMinion = GetComponentInParent<Minion>();
            if (parentMinion != null)
                parentMinion.Despawn();
        }

        public bool IsCheckVictory()
        {
            return enemyItem.LookupBool("CheckVictory");
        }

        /// <summary>
        /// Also resets activeEnemyItem to the new base item and copies Base into Current;
        /// CurrentLife is left as it was. Event routines fetched in Start are not fetched again,
        /// but ChooseTurnAction uses the new AIRoutine.
        /// </summary>
        public void SetStatsAndAI(string enemyArticyName)
        {
            enemyItem = DialogueManager.MasterDatabase.GetItem(enemyArticyName);
            activeEnemyItem = enemyItem;
            CombatantRef.Level = enemyItem.LookupInt("Level");
            CombatantRef.Base = main.party.statsCache.LoadFromItem(enemyItem);
            CombatantRef.Current.LoadFromStats(CombatantRef.Base);
            AIRoutine = enemyItem.LookupValue("AIRoutine");
        }

        public int GetEXPReward()
        {
            return enemyItem.LookupInt("ExpReward");
        }

        public int GetGoldReward()
        {
            return enemyItem.LookupInt("GoldReward");
        }

        /// <summary>
        /// Returns null when there is no BeatSlot or the beat or an upgrade is already owned.
        /// BeatDropChance is a percent: 25 becomes 0.25 before the two drop modifiers and the roll,
        /// and success returns the slot's name.
        /// </summary>
        public string BeatDropRoll()
        {
            var beatSlot = DialogueManager.MasterDatabase.GetSlot(enemyItem, "BeatSlot");
            if (beatSlot == null || beatSlot.HasBeatOrUpgradedVersion()) return null;
            float chance = enemyItem.LookupFloat("BeatDropChance") / 100f;
            chance = main.special.ApplyMoreBeatDrop(chance);
            chance = main.special.ApplyEvenMoreBeatDrop(chance);
            bool success = MathExt.RNGRoll(chance);
            return success ? beatSlot.Name : null;
        }

        // Summons minions without events otherwise used in combat
        public void SummonMinionsNonEvent()
        {
            foreach (var minion in minions)
                minion.Summon();
        }

        /// <summary>
        /// Indices at or past the minion count are ignored.
        /// </summary>
        public void SummonMinionNonEvent(int index)
        {
            if (minions.Count > index)
                minions[index].Summon();
        }

        /// <summary>
        /// Does no range check, unlike SummonMinionNonEvent.
        /// </summary>
        public Minion GetMinion(int index)
        {
            return minions[index];
        }

        /// <summary>
        /// Lists only minions that have a WorldCombatant among their children whose combatant is
        /// not dead.
        /// </summary>
        public List<WorldCombatant> GetLivingMinions()
        {
            var worldCombList = new List<WorldCombatant>();

            foreach (var minion in minions)
            {
                var worldComb = minion.GetComponentInChildren<WorldCombatant>();
                if (worldComb != null && !worldComb.CombatantRef.IsDead())
                    worldCombList.Add(worldComb);
            }

            return worldCombList;
        }

        public int MinionCount()
        {
            return minions.Count;
        }

        /// <summary>
        /// Returns at once for the active index, and reloads only Base stats. The two children's
        /// parents trade positions over duration with ease-out. ActiveSwapIndex changes only after
        /// the wait, so during the tween IsSwappableEnemyActive still reports the old child.
        /// </summary>
        public IEnumerator SwapTo(int index, float duration = 0f)
        {
            if (index == ActiveSwapIndex) yield break;

            var swapEnemy = swappableEnemies[index];
            activeEnemyItem = swapEnemy.EnemyItem;
            CombatantRef.Base = main.party.statsCache.LoadFromItem(activeEnemyItem);
            WorldComb.AnimatorRef = swappableEnemies[index].GetComponent<Animator>();
            Logging.GetComponent<Combat.UI.StaveSlider>(WorldComb.actionBar.SliderRef.gameObject).handleIcon.sprite =
                CommonObjects.GetGlobalSprite(activeEnemyItem, "StavePortrait");

            Vector3 activePos = swappableEnemies[ActiveSwapIndex].transform.parent.position;
            Vector3 swapPos = swappableEnemies[index].transform.parent.position;
            AnimationCurve easeOut = CommonObjects.GetGlobal().curves.Get("easeout");
            Tween.Position(swappableEnemies[index].transform.parent, activePos, duration, 0, easeOut);
            Tween.Position(swappableEnemies[ActiveSwapIndex].transform.parent, swapPos, duration, 0, easeOut);

            yield return new WaitForSeconds(duration);

            ActiveSwapIndex = index;
        }

        public string GetFullDisplayName()
        {
            string name = activeEnemyItem.LookupValue("DisplayName");
            // A suffix of B adds a space and B after the display name.
            if (!string.IsNullOrEmpty(SuffixLetter)) name += " " + SuffixLetter;
            return name;
        }

        public Sprite GetStavePortrait()
        {
            return CommonObjects.GetGlobalSprite(activeEnemyItem, "StavePortrait");
        }

        public List<SwappableEnemy> GetSwappableEnemies() { return swappableEnemies; }

        /// <summary>
        /// Reloads Base from the active swap item, not from the base enemyItem.
        /// </summary>
        public void SetActiveEnemyStats()
        {
            CombatantRef.Base = main.party.statsCache.LoadFromItem(activeEnemyItem);
        }

        public bool IsSwappableEnemyActive(SwappableEnemy swappableEnemy)
        {
            return swappableEnemies[ActiveSwapIndex] == swappableEnemy;
        }

        public void EnableKey(bool enable)
        {
            HasKey = enable;
            key.SetActive(enable);
        }
    }
}
