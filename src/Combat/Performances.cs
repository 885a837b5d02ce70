/*
 * Stages a combat performance. BeginPerformance stores the ActionInterruption as currentPerf,
 * turns on the Performance animator layer for its side, plays its music and may start a timer.
 * EnablePerformanceNonEvent shows the stage graphics and background, and EndPerformance undoes all
 * of this and resets state through Init. The timer queues an optional encore and then a
 * PerformanceEndInterruption, which runs EndPerformance. currentPerf, currentBG,
 * previousTargetedStave and timer are shared between these calls, so a performance that starts
 * before the last one ended is first passed through EndPerformanceInterruption.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
    public class Performances : MonoBehaviour
    {
        [SerializeField] private CombatMain main;
        [SerializeField] private StringGameObjectDictionary performanceBgs;
        [SerializeField] private Animator playerStageGraphics;
        [SerializeField] private SpriteRenderer playerStageClassTint;
        [SerializeField] private Animator enemyStageGraphics;
        [SerializeField] private Image flybyColor;
        [SerializeField] private System.Collections.Generic.List<Image> flybyPortraits;
        [SerializeField] private string barEffectClearName;
        [SerializeField] private string perfReviveActionName;
            


        private Core.Party party;
        private Audio.MusicPlayer combatMusicPlayer;
        private GameObject currentBG;
        private Item barEffectClearItem;
        private Item perfReviveItem;
        /// <summary>
        /// The performance being staged; it is null between performances, and the team checks below
        /// read its performer.
        /// </summary>
        private ActionInterruption currentPerf;
        /// <summary>
        /// Stave that the current performance's bar effect landed on, kept so the effect can be
        /// cleared when the performance ends or is replaced.
        /// </summary>
        private Stave previousTargetedStave;
        /// <summary>
        /// Running StartPerformanceTimer coroutine, or null when no timed end is pending.
        /// </summary>
        private Coroutine timer;


        private void Start()
        {
            party = CommonObjects.GetParty();
            // The music player object is found by the name held in the Encounter.MusicPlayer Lua
            // variable, so that variable must already be set when Start runs.
            combatMusicPlayer = Logging.GetComponent<Audio.MusicPlayer>(GameObject.Find(DialogueLua.GetVariable("Encounter.MusicPlayer").AsString));
            barEffectClearItem = DialogueManager.MasterDatabase.GetItem(barEffectClearName);
            perfReviveItem = DialogueManager.MasterDatabase.GetItem(perfReviveActionName);
            Init();
        }


        /// <summary>
        /// Returns the per-performance state to empty; it is called from Start and at the end of
        /// EndPerformance.
        /// </summary>
        private void Init()
        {
            currentBG = null;
            currentPerf = null;
            timer = null;
            previousTargetedStave = null;
        }
        

        /// <summary>
        /// Only an action whose StaveActionSlot item itself has a BarEffect slot targets a stave.
        /// In that case the first stave that targeting returns for the slot's StaveTargeting and
        /// the performer is used; otherwise the result is null.
        /// </summary>
        private Stave GetTargetedStave(ActionInterruption perf)
        {
            Item slot = DialogueManager.MasterDatabase.GetSlot(perf.action, "StaveActionSlot");
            if (slot != null && DialogueManager.MasterDatabase.GetSlot(slot, "BarEffect") != null)
            {
                ArticyEnums.StaveTargeting staveTargeting = ArticyEnums.EnumAccessors.GetStaveTargeting(slot);
                Stave staveTargeted = main.targeting.GetTargetedStaves(staveTargeting, perf.performer)[0];
                return staveTargeted;
            }
            return null;
        }


        /// <summary>
        /// Queues one immediate revive interruption for each present character whose combatant is
        /// dead, with perfReviveItem as the action and the active character as performer.
        /// </summary>
        public void ReviveDeadChars()
        {
            System.Collections.Generic.List<CombatCharacter> characters = main.targeting.GetPresentChars();

            foreach (CombatCharacter character in characters)
            {
                if (character.WorldComb.CombatantRef.IsDead())
                {
                    ActionInterruption interr = new ActionInterruption();
                    interr.action = perfReviveItem;
                    interr.singleTarget = character.WorldComb;
                    interr.performer = main.GetActiveCharCombatant();
                    main.interruptionQueue.QueueImmediateInterruption(interr);
                }
            }
        }


        public void BeginPerformance(ActionInterruption perf)
        {
            if (currentPerf != null) // If a new action has begin playing without a previous performance ending (i.e. an enemy playing after the player)
            {
                EndPerformanceInterruption(perf);
            }


            currentPerf = perf;


            WorldCombatant performer = perf.performer;
            if (performer.team == TeamLuke.Player)
            {
                AnimateCharsPerformance(true);
                // Starting a player performance subtracts the full glamMax from glam through
                // ChangeGlam.
                main.ChangeGlam(-CommonObjects.GetDamageCalc().glamMax);
            }
            else if (performer.team == TeamLuke.Enemy)
            {
                AnimateEnemiesPerformance(true);
            }


            // Recorded now so EndPerformance or QueueBarClearIfNeeded can clear this performance's
            // bar effect later.
            previousTargetedStave = GetTargetedStave(currentPerf);
            

            // Switches to the action's track by its FMODNickname value; EndPerformance switches
            // back to the Encounter.MusicTrack track.
            combatMusicPlayer.Play(perf.action.LookupValue("FMODNickname"),
                                          true, "");


            // Any earlier timer is stopped first, so only one scheduled end is pending at a time.
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }
            // A Length of 0 or less starts no timer, so no PerformanceEndInterruption is queued
            // from here.
            float perfLength = perf.action.LookupFloat("Length");
            if (perfLength > 0f)
            {
                timer = StartCoroutine(StartPerformanceTimer(perfLength));
            }
        }


        /// <summary>
        /// Turns the Performance layer off on present characters and starts the player stage Outro,
        /// without waiting for it to finish.
        /// </summary>
        private void CleanupPlayer()
        {
            AnimateCharsPerformance(false);
            StartCoroutine(StageGraphicsOutro(playerStageGraphics));
        }


        private void CleanupEnemy()
        {
            AnimateEnemiesPerformance(false);
            StartCoroutine(StageGraphicsOutro(enemyStageGraphics));
        }


        /// <summary>
        /// Removes the bar effect placed on the previously targeted bar.
        /// Ideally just the bar effect of the previous performance is removed, but we just don't expect
        /// more than a single target per performance (all are one target at most for now) so it should be fine.
        /// </summary>
        private void QueueBarClearEffect()
        {
            if (previousTargetedStave != null)
            {
                // The clear runs as an immediate stave interruption with no performer and true
                // passed as ignore, and it applies barEffectClearItem to the one remembered stave.
                StaveInterruption interr = new StaveInterruption(true);
                interr.performer = null;
                interr.staves = new System.Collections.Generic.List<Stave>() { previousTargetedStave };
                interr.staveAction = barEffectClearItem;
                main.interruptionQueue.QueueImmediateInterruption(interr);
            }
        }


        // If the bar effect for the incoming performance is different from the current one, queue a bar clear effect
        // This happens when, say, a Roost+ into Bite+ combo is played
        public void QueueBarClearIfNeeded(ActionInterruption newPerf)
        {
            // Staves are compared by reference. For example, if both performances target the same
            // stave nothing is queued, but if the new one targets a different stave or none, the
            // old stave's effect is cleared.
            if (previousTargetedStave != GetTargetedStave(newPerf))
            {
                QueueBarClearEffect();
            }
        }


        private System.Collections.IEnumerator OutroBG()
        {
            // The background is captured at the start, so the one destroyed after its Outro
            // animation is the one showing when this began, even if currentBG is replaced in the
            // meantime.
            GameObject oldBG = currentBG;

            Animator animator = Logging.GetComponent<Animator>(oldBG);
            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(animator, "Outro");

            Destroy(oldBG);
        }


        private void EndPerformanceInterruption(ActionInterruption newPerf)
        {
            // A side is cleaned up only when the new performer is on another team; for example, an
            // enemy following an enemy keeps the enemy stage and layers up.
            if (currentPerf.performer.team == TeamLuke.Player && newPerf.performer.team != TeamLuke.Player)
            {
                CleanupPlayer();
            }
            if (currentPerf.performer.team == TeamLuke.Enemy && newPerf.performer.team != TeamLuke.Enemy)
            {
                CleanupEnemy();
            }

            // Backgrounds are compared by name. The old one gets its outro only when the new
            // action's PerfBGPrefab maps to a differently named prefab, and
            // EnablePerformanceNonEvent later creates the new one.
            GameObject newBG = performanceBgs[newPerf.action.LookupValue("PerfBGPrefab")];
            if (currentBG != null && currentBG.name != newBG.name)
            {
                StartCoroutine(OutroBG());
            }
        }


        /// <summary>
        /// Does nothing if no performance is active. Otherwise it stops the timer, restores the
        /// encounter music, cleans up the performer's side, queues the bar clear, waits for the
        /// background outro and then resets state.
        /// </summary>
        public System.Collections.IEnumerator EndPerformance()
        {
            if (currentPerf == null)
            {
                yield break;
            }
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }


            string mus = DialogueLua.GetVariable("Encounter.MusicTrack").AsString;
            combatMusicPlayer.Play(mus, false, "");


            if (currentPerf.performer.team == TeamLuke.Player)
            {
                CleanupPlayer();
            }
            else if (currentPerf.performer.team == TeamLuke.Enemy)
            {
                CleanupEnemy();
            }
            


            QueueBarClearEffect();

            // Only the background outro is waited on; the stage graphics outros run as separate
            // coroutines.
            yield return OutroBG();
            Init();
        }


        private System.Collections.IEnumerator StageGraphicsOutro(Animator stageGraphics)
        {
            // We have performance backgrounds set to be active by default in the inspector (only active for editing in Unity though), and since their animation happens
            // with just a singular object enabled / disabled, we only need to disable the top-most parent of the entire tree here.

            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(stageGraphics, "Outro");
            stageGraphics.gameObject.SetActive(false);
        }


        private void AnimateCharsPerformance(bool performance)
        {
            System.Collections.Generic.List<CombatCharacter> characters = main.targeting.GetPresentChars();
            foreach (CombatCharacter character in characters)
            {
                SetPerformanceLayerWeight(character.CombatAnimator, performance);
                character.SyncShadowActive();
            }
        }

        private void AnimateEnemiesPerformance(bool performance)
        {
            System.Collections.Generic.List<Enemy> enemies = main.targeting.GetEnemies();
            foreach (Enemy enemy in enemies)
            {
                SetPerformanceLayerWeight(enemy.WorldComb.AnimatorRef, performance);
                // Each enemy's child animators get the same weight, so multi-part enemies switch
                // together.
                foreach (Animator childAnimator in enemy.WorldComb.ChildAnimators)
                {
                    SetPerformanceLayerWeight(childAnimator, performance);
                }
            }
        }

        /// <summary>
        /// Shows or hides the first child of every object tagged Encore; StartPerformanceTimer
        /// turns them on when an encore is queued.
        /// </summary>
        public void AnimateEnemiesEncore(bool encore)
        {
            GameObject[] encores = GameObject.FindGameObjectsWithTag("Encore");
            foreach (GameObject enc in encores)
            {
                enc.transform.GetChild(0).gameObject.SetActive(encore);
            }
        }


        private void SetPerformanceLayerWeight(Animator a, bool performance)
        {
            // A weight of 1 makes the Performance layer take effect and 0 turns it off; the layer
            // index is looked up by name on each call.
            a.SetLayerWeight(a.GetLayerIndex("Performance"), performance ? 1f : 0f);
        }


        /// <summary>
        /// With no currentPerf this does nothing. A player performance tints the stage with the
        /// active character's class colour.
        /// </summary>
        public void EnablePerformanceNonEvent()
        {
            if (currentPerf != null)
            {
                if (currentPerf.performer.team == TeamLuke.Player)
                {
                    playerStageClassTint.color = MathHelper.ToColor(party.ActiveChar().GetClass().LookupValue("ClassColor"));
                    playerStageGraphics.gameObject.SetActive(true);
                }
                else if (currentPerf.performer.team == TeamLuke.Enemy)
                {
                    enemyStageGraphics.gameObject.SetActive(true);
                }


                GameObject newBG = performanceBgs[currentPerf.action.LookupValue("PerfBGPrefab")];
                // An existing background with a matching name is reused, so consecutive
                // performances with the same PerfBGPrefab keep one instance. The copy's name is
                // reset to the prefab's so later name checks still match.
                if (currentBG == null || currentBG.name != newBG.name)
                {
                    currentBG = Instantiate(newBG, transform);
                    currentBG.name = newBG.name;
                }
            }
        }


        private System.Collections.IEnumerator StartPerformanceTimer(float time)
        {
            // After Length seconds, the performance's EncoreAction slot, if set, is queued as a
            // new action with the same performer and targets. The end interruption is queued after
            // it.
            yield return new UnityEngine.WaitForSeconds(time);

            Item encoreAction = DialogueManager.MasterDatabase.GetSlot(currentPerf.action, "EncoreAction");
            if (encoreAction != null)
            {
                ActionInterruption encoreInterr = new ActionInterruption();
                encoreInterr.action = encoreAction;
                encoreInterr.performer = currentPerf.performer;
                encoreInterr.targets = currentPerf.targets;
                encoreInterr.singleTarget = currentPerf.singleTarget;
                main.interruptionQueue.QueueInterruption(encoreInterr);
                
                AnimateEnemiesEncore(true);
            }

            main.interruptionQueue.QueueInterruption(new PerformanceEndInterruption());
        }

        #region Flyby And Actions
        /// <summary>
        /// Turns the interruption into the active character's PerformanceAction and replaces its
        /// chained actions with only the class's PerformanceClassActionLawsuit item.
        /// </summary>
        public void SetPerformanceInfo(ActionInterruption interr)
        {
            Core.PartyCharacter character = party.ActiveChar();
            interr.action = DialogueManager.MasterDatabase.GetSlot(character.articyChar, "PerformanceAction");
            interr.chainedActions.Clear();
            interr.Chain(GetPerformanceClassActionLawsuit());
        }


        public string GetPerformanceDescription()
        {
            Core.PartyCharacter activeChar = party.ActiveChar();
            Item cclass = activeChar.GetClass();

            Asset performanceAction = (Asset)DialogueManager.MasterDatabase.GetSlot(activeChar.articyChar, "PerformanceAction");
            string prefix = cclass.LookupValue("PerformancePrefix");
            string name = performanceAction.LookupValue("DisplayName");
            string effect = performanceAction.LookupValue("EffectText");
            string final = cclass.LookupValue("PerformanceDescription");
            // For example, prefix "P" and name "N" give "P N", then a blank line, the effect text,
            // another blank line and the class's closing description.
            return prefix + " " + name + "\n\n" + effect + "\n\n" + final;
        }


        public Item GetPerformanceClassActionLawsuit()
        {
            return DialogueManager.MasterDatabase.GetSlot(party.ActiveChar().GetClass(), "PerformanceClassActionLawsuit");
        }


        public ActionInterruption GetCurrentPerformance()
        {
            return currentPerf;
        }


        public bool IsPlayerPerformanceActive()
        {
            return currentPerf != null && currentPerf.performer.team == TeamLuke.Player;
        }

        public bool IsEnemyPerformanceActive()
        {
            return currentPerf != null && currentPerf.performer.team == TeamLuke.Enemy;
        }


        public void LoadFlyby()
        {
            // Portraits are filled starting with the active character and stepping with
            // party.NextChar. For example, active index 1 with three portraits fills them from
            // index 1, then NextChar(1, 1), then the next one after that.
            int selectedIndex = party.ActiveIndex();
            for (int charIndex = 0; charIndex < flybyPortraits.Count; charIndex++)
            {
                flybyPortraits[charIndex].sprite = party.Chars[selectedIndex].GetCurrentFullPortrait();
                selectedIndex = party.NextChar(selectedIndex, 1);
            }

            flybyColor.color = MathHelper.ToColor(party.ActiveChar().GetClass().LookupValue("ClassColor"));
        }


        /// <summary>
        /// Stops the pending timer and drops any queued PerformanceEndInterruption, so the previous
        /// performance is not ended from the queue. It then loads the flyby, revives dead
        /// characters, and queues the intro dialogue and, if needed, a bar clear as immediate
        /// interruptions.
        /// </summary>
        public void FullPerformanceSequence(ActionInterruption newPerf)
        {
            if (timer != null)
            {
                StopCoroutine(timer);
            }

            main.interruptionQueue.ClearInterruptionsOfType<PerformanceEndInterruption>();
            LoadFlyby();
            ReviveDeadChars();
            main.interruptionQueue.QueueImmediateInterruption(new DialogueInterruption("Combat/Player Performance Intro"));
            QueueBarClearIfNeeded(newPerf);
        }
        #endregion
    }
}
