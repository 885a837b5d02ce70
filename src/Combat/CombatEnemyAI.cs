/*
 * Chooses the action each scripted enemy takes on its turn and reacts to hits, deaths, player
 * turns and fight start for many named enemy routines. Start fills a dictionary that maps a
 * routine name to an EnemyEvents bundle of delegates. ChooseEnemyAction then builds a fresh
 * ActionInterruption with the performer set, runs the routine's onEnemyTurn and returns the
 * interruption with its action filled in; some routines also add chained actions,
 * post-interruptions or a single target. Each enemy keeps its own memory in its AIVariables under
 * string keys, while a few fields on this component hold state shared by every enemy in one fight.
 * Every action is looked up by name in the Dialogue System master database, and RepeatedSequence
 * drives most of the fixed rotations.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

using Core;
using ArticyEnums;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Combat
{
    /// <summary>
    /// Unity adds or requires a CombatMain on the same GameObject, which Start reads with
    /// GetComponent into main; every routine that queues interruptions or checks performances goes
    /// through that reference.
    /// </summary>
    [RequireComponent(typeof(Combat.CombatMain))]
    public class CombatEnemyAI : MonoBehaviour
    {
        /// <summary>
        /// Maps a measure effect's SpecialProperty value to the database name of the follow-up
        /// action that ChainHarmonyAttacks chains. Its seven keys are the same seven literals that
        /// CountHarmonies counts, so adding a harmony kind means changing both places.
        /// </summary>
        Dictionary<string,string> harmonyActionNames = new Dictionary<string, string>(){
            {"HarmonyA","[Action] A Harmony"},
            {"HarmonyA2","[Action] A2 Harmony"},
            {"HarmonyB","[Action] B Harmony"},
            {"HarmonyB2","[Action] B2 Harmony"},
            {"HarmonyC","[Action] C Harmony"},
            {"HarmonyC2","[Action] C2 Harmony"},
            {"HarmonyD","[Action] D Harmony"}
        };

        /// <summary>
        /// Routine name to delegate bundle. It is only assigned in Start, so GetEnemyEventRoutines
        /// and ChooseEnemyAction need Start to have run first.
        /// </summary>
        Dictionary<string,EnemyEvents> routines;
        /// <summary>
        /// Cached CombatMain from the same GameObject. It gives access to the interruption queue,
        /// performance state, targeting list and action bar stave.
        /// </summary>
        CombatMain main;

        /// <summary>
        /// Inspector-set threshold: once the Lua fish counter reaches this value,
        /// CheckWhaleQuestFishDefeated moves the quest state from 2 to 3.
        /// </summary>
        [SerializeField] int totalFishDefeated;
        /// <summary>
        /// Walks the performer's own measures in stave order. For each slot whose SpecialProperty
        /// is a key of harmonyActionNames, it chains the mapped action and marks that chained entry
        /// with the slot that caused it. Two slots with the same property chain the action twice.
        /// The turn methods call this after setting interr.action, so the harmony hits follow the
        /// main action.
        /// </summary>
        void ChainHarmonyAttacks(EnemyAIParameters aiParams)
        {
            List<Stave.Slot> measures = aiParams.interr.performer.selfStave.GetMeasureEffects();
            foreach(Stave.Slot sl in measures)
            {
                // Slots whose value is not one of the seven keys, an empty value included, add
                // nothing.
                string sp = sl.effect.LookupValue("SpecialProperty");
                if(harmonyActionNames.ContainsKey(sp))
                {
                    string actionName = harmonyActionNames[sp];
                    Item harmonyItem = DialogueManager.MasterDatabase.GetItem(actionName);
                    aiParams.interr.Chain(harmonyItem);
                    // The newest entry of chainedActions is taken to be the one Chain just added,
                    // and it gets the triggering slot as its harmonyMeasure.
                    aiParams.interr.chainedActions[(aiParams.interr.chainedActions.Count-1)].harmonyMeasure = sl;
                }
            }
        }

        /// <summary>
        /// Sums seven FindAll passes, one per harmony literal. A slot can equal only one literal,
        /// so the total is the number of harmony slots. Example: slots with HarmonyA, HarmonyB2 and
        /// no property give 1 + 1 = 2. BagpuffTurn and SplutterspitTurn read this count.
        /// </summary>
        int CountHarmonies(List<Stave.Slot> measures)
        {
            return measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyA").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyA2").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyB").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyB2").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyC").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyC2").Count +
                    measures.FindAll((m) => m.effect.LookupValue("SpecialProperty") == "HarmonyD").Count;
        }

        /// <summary>
        /// Used as the on-hit handler for three fish routines and called first by ConchonkoOnHit.
        /// It counts a kill toward the Lua quest only when the hitting interruption's action is the
        /// named chain action, the quest state is 2, and the enemy is already dead.
        /// </summary>
        void CheckWhaleQuestFishDefeated(EnemyAIParameters aiParams)
        {
            if(aiParams.interr.action.Name == "[Action] Zero Hertz (Chain)")
            {
                if(DialogueLua.GetVariable("SideGigBasement02.State").AsInt == 2 && aiParams.enemy.CombatantRef.IsDead())
                {
                    // The counter is read, incremented and written back. With totalFishDefeated 5
                    // and a stored 4, this stores 5 and sets the state to 3. After that the
                    // state-2 test fails, so no later kill is counted.
                    int fishesDefeated = DialogueLua.GetVariable("SideGigBasement02.FishDefeated").AsInt;
                    fishesDefeated++;
                    DialogueLua.SetVariable("SideGigBasement02.FishDefeated", fishesDefeated);
                    if(fishesDefeated >= totalFishDefeated)
                    {
                        DialogueLua.SetVariable("SideGigBasement02.State", 3);
                    }
                }
            }
        }

        /// <summary>
        /// Indexed by the clamped harmony count in BagpuffTurn, so it needs at least one entry.
        /// </summary>
        string[] bagpuffSkills = new string[4]{"[Action] Pipe Blast 1","[Action] Pipe Blast 2","[Action] Pipe Blast 3","[Action] Pipe Blast 4"};
        /// <summary>
        /// Picks one Pipe Blast by how many harmony measures the performer holds, then chains one
        /// harmony follow-up per harmony slot.
        /// </summary>
        void BagpuffTurn(EnemyAIParameters aiParams)
        {
            List<Stave.Slot> measures = aiParams.interr.performer.selfStave.GetMeasureEffects();
            // Caps the index at Length-1 = 3. Zero harmonies pick Pipe Blast 1 and two pick Pipe
            // Blast 3; three or more, say five, all pick Pipe Blast 4.
            int harmonyCount = Math.Min(CountHarmonies(measures),bagpuffSkills.Length-1);
            Item moveItem = DialogueManager.MasterDatabase.GetItem(bagpuffSkills[harmonyCount]);
            aiParams.interr.action = moveItem;
            ChainHarmonyAttacks(aiParams);
        }

        /// <summary>
        /// Two-phase routine. The phase is kept in the "phase" variable, which starts at 1 and is
        /// moved to 2 only by ConchonkoOnHit. Any other stored phase leaves the default Conch Burst
        /// 1. Harmony follow-ups are chained after whichever action is picked.
        /// </summary>
        void ConchonkoTurn(EnemyAIParameters aiParams)
        {
            string skillName = "[Action] Conch Burst 1";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;

            int phase = vars.ints.Get("phase",1);
            switch(phase)
            {
                case 1:
                {
                    // Phase 1 runs once through Conch Burst 1 and then Harmonize. State 2 has no
                    // further transition, so phase 1 then repeats Conch Burst 1 every turn.
                    int state = vars.ints.Get("phase1state",0);
                    switch(state)
                    {
                        case 0:
                            skillName = "[Action] Conch Burst 1";
                            vars.ints.Set("phase1state",1);
                            break;
                        case 1:
                            skillName = "[Action] Harmonize";
                            vars.ints.Set("phase1state",2);
                            break;
                        case 2:
                        default:
                            skillName = "[Action] Conch Burst 1";
                            break;
                    }
                    break;
                }

                case 2:
                {
                    int state = vars.ints.Get("phase2state",0);
                    switch(state)
                    {
                        // Phase 2 alternates between two states. State 0 puffs up and records the
                        // current life as puffedHP, which ConchonkoOnHit compares against.
                        case 0:
                            vars.ints.Set("phase2state",1);
                            skillName = "[Action] Puff Up";
                            vars.bools.Set("puffedup",true);
                            vars.floats.Set("puffedHP",selfComb.CurrentLife);
                            break;
                        case 1:
                            vars.ints.Set("phase2state",0);
                            // ConchonkoOnHit may have cleared puffedup with a Deflate since the
                            // puff. In that case the weaker Conch Burst 1 is used instead of Conch
                            // Burst 2.
                            if(vars.bools.Get("puffedup",false))
                            {
                                skillName = "[Action] Conch Burst 2";
                                vars.bools.Set("puffedup",false);
                            }
                            else
                            {
                                skillName = "[Action] Conch Burst 1";
                            }
                            break;
                    }
                    break;
                }
            }
            Item action = DialogueManager.MasterDatabase.GetItem(skillName);
            aiParams.interr.action = action;
            ChainHarmonyAttacks(aiParams);
        }

        /// <summary>
        /// Runs when this enemy is hit. It counts the whale-quest fish first, then switches to
        /// phase 2 once AbovePercentHealth(1.0f) is false, then checks whether the damage taken
        /// since puffing calls for a Deflate.
        /// </summary>
        void ConchonkoOnHit(EnemyAIParameters aiParams)
        {
            CheckWhaleQuestFishDefeated(aiParams);
            AIVariables vars = aiParams.enemy.variables;
            Combatant selfComb = aiParams.enemy.CombatantRef;

            if(!selfComb.AbovePercentHealth(1.0f))
            {
                vars.ints.Set("phase",2);
            }

            // Deflates when the life lost since the puff is at least a third of max life. Example:
            // MaxLife 90, puffedHP 80 and CurrentLife 50 give a loss of 30, which meets the
            // threshold of 30. When puffedHP is missing, MaxLife is used as the start value.
            if(vars.bools.Get("puffedup",false) && vars.floats.Get("puffedHP",selfComb.Current.MaxLife)-selfComb.CurrentLife >= selfComb.Current.MaxLife*1f/3f)
            {
                vars.bools.Set("puffedup",false);

                // The Deflate is added as a post-interruption of the hit, performed by this enemy.
                // Clearing puffedup first also makes the next phase-2 turn fall back to Conch
                // Burst 1.
                ActionInterruption deflate = new ActionInterruption();
                deflate.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Deflate");
                deflate.performer = aiParams.enemy.WorldComb;
                aiParams.interr.postInterruptions.Add(deflate);
            }
        }

        /// <summary>
        /// Priority order: a one-time Harmonize+ while the performer's own bar is positive, then
        /// Ocean Sounds while the opposing bar is negative, otherwise Blown Out. Harmony follow-ups
        /// are chained in every case.
        /// </summary>
        void HorndaddyTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Blown Out";
            AIVariables vars = aiParams.enemy.variables;

            EffectPolarity selfEffect = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect());
            EffectPolarity otherEffect = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect());
            // harmonizeused stays set for the rest of the fight, so Harmonize+ is picked at most
            // once. After that, a positive own bar falls through to the other checks.
            if(selfEffect == EffectPolarity.Positive && !vars.bools.Get("harmonizeused",false))
            {
                vars.bools.Set("harmonizeused",true);
                actionName = "[Action] Harmonize+";
            }
            else if(otherEffect == EffectPolarity.Negative)
            {
                actionName = "[Action] Ocean Sounds";
            }
            else
            {
                actionName = "[Action] Blown Out";
            }
            Item item = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = item;
            ChainHarmonyAttacks(aiParams);
        }

        /// <summary>
        /// Health decides first. At or below the 40% line it picks Encourage 2 when its own bar is
        /// not positive, or Encourage otherwise. Above the line the harmony count decides between
        /// Harmonize and Sputter. Harmony follow-ups are chained afterwards.
        /// </summary>
        void SplutterspitTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Harmonize";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;

            EffectPolarity selfEffect = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect());

            if(!selfComb.AbovePercentHealth(4f/10f) && selfEffect != EffectPolarity.Positive)
            {
                actionName = "[Action] Encourage 2";
            }
            else if(!selfComb.AbovePercentHealth(4f/10f))
            {
                actionName = "[Action] Encourage";
            }
            else
            {
                // Harmony count above the health line: 0 gives Harmonize; 1 gives a weighted pick
                // of Sputter 3/4 against Harmonize 1/4; 2 or more give Sputter.
                int harms = this.CountHarmonies(aiParams.interr.performer.selfStave.GetMeasureEffects());
                if(harms == 0)
                {
                    actionName = "[Action] Harmonize";
                }
                else if(harms == 1)
                {
                    List<Pair<float,string>> actionChoice = new List<Pair<float, string>>();
                    actionChoice.Add(new Pair<float,string>(3f/4f,"[Action] Sputter"));
                    actionChoice.Add(new Pair<float, string>(1f/4f,"[Action] Harmonize"));
                    actionName = MathHelper.SelectRandomWithWeights<string>(actionChoice);    
                }
                else
                {
                    actionName = "[Action] Sputter";
                }
            }
            Item item = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = item;
            ChainHarmonyAttacks(aiParams);
        }

        /// <summary>
        /// Phase 1 plays these three in order, one per turn, then moves to phase 2.
        /// </summary>
        string[] corruptedBabbyPhase1Skills = new string[3]{"[Action] Spark","[Action] Short Circuit","[Action] Jitter"};
        /// <summary>
        /// Phase 2 opens with these four in order. Erratic Thrashing appears twice, at positions 0
        /// and 2, before the random picks begin.
        /// </summary>
        string[] corruptedBabbyPhase2Skills = new string[4]{"[Action] Erratic Thrashing","[Action] Shock","[Action] Erratic Thrashing","[Action] Electrocute"};
        /// <summary>
        /// Three-phase routine. Phase 3 is written every turn while health is not above half,
        /// before the phase is read, so it overrides phases 1 and 2 at once. Phase 3 opens with a
        /// one-time performance, then depends on whether an enemy performance is active.
        /// </summary>
        void CorruptedBabbyTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Spark";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            
            if(!selfComb.AbovePercentHealth(1f/2f))
            {
                vars.ints.Set("phase",3);
            }

            int phase = vars.ints.Get("phase",1);
            switch(phase)
            {
                case 1:
                {
                    // phase1seq indexes the array and is moved to phase 2 when it reaches the
                    // array length. Example: after Spark (seq 1) and Short Circuit (seq 2), Jitter
                    // stores 3 and sets phase 2.
                    int seq = vars.ints.Get("phase1seq",0);
                    actionName = corruptedBabbyPhase1Skills[seq];
                    ++seq;
                    vars.ints.Set("phase1seq",seq);
                    if(seq >= corruptedBabbyPhase1Skills.Length)
                    {
                        vars.ints.Set("phase",2);
                    }
                    break;
                }

                case 2:
                {
                    // phase2seq is never reset, so once it reaches 4 every later phase-2 turn
                    // takes the weighted branch. That branch uses weights 4:3:2:1 for Shock,
                    // Erratic Thrashing, Jitter and Electrocute.
                    if(vars.ints.Get("phase2seq",0) < corruptedBabbyPhase2Skills.Length)
                    {
                        int seq = vars.ints.Get("phase2seq",0);
                        actionName = corruptedBabbyPhase2Skills[seq];
                        ++seq;
                        vars.ints.Set("phase2seq",seq);
                    }
                    else
                    {
                        List<Pair<float,string>> actionOptions = new List<Pair<float, string>>();
                        actionOptions.Add(new Pair<float, string>(4f/10f, "[Action] Shock"));
                        actionOptions.Add(new Pair<float, string>(3f/10f, "[Action] Erratic Thrashing"));
                        actionOptions.Add(new Pair<float, string>(2f/10f, "[Action] Jitter"));
                        actionOptions.Add(new Pair<float, string>(1f/10f, "[Action] Electrocute"));
                        actionName = MathHelper.SelectRandomWithWeights<string>(actionOptions);
                    }
                    break;
                }

                case 3:
                {
                    // performanceused also tells CorruptedBabbyPlayerTurn to start counting player
                    // turns.
                    if(!vars.bools.Get("performanceused",false))
                    {
                        vars.bools.Set("performanceused",true);
                        actionName = "[Performance Action] Demonic Tune";
                    }
                    else if(main.perfs.IsEnemyPerformanceActive())
                    {
                        // phase3seq2 toggles between 0 and 1 on every turn while the enemy
                        // performance is active. Recover can only be picked when the stored value
                        // is 1 and health is not above 40%. Example: stored 0 gives the 3:1
                        // Jitter/Shock pick and stores 1; on the next turn at low health it gives
                        // Recover and stores 0.
                        int seq = vars.ints.Get("phase3seq2",0);
                        if(seq >= 1 && !selfComb.AbovePercentHealth(4f/10f))
                        {
                            actionName = "[Action] Recover";
                        }
                        else
                        {
                            List<Pair<float,string>> actionOptions = new List<Pair<float, string>>();
                            actionOptions.Add(new Pair<float, string>(3f/4f,"[Action] Jitter"));
                            actionOptions.Add(new Pair<float, string>(1f/4f,"[Action] Shock"));
                            actionName = MathHelper.SelectRandomWithWeights<string>(actionOptions);
                        }
                        vars.ints.Set("phase3seq2",((seq+1)%2));
                    }
                    else
                    {
                        // Four-step cycle once the performance has ended. The weighted first entry
                        // (Shock, Intense Thrashing, Electrocute, Jitter at 4:3:2:1) is rolled on
                        // every call, even on turns that return Spark, Short Circuit or Jitter.
                        actionName = this.RepeatedSequence(vars,"phase3seq3",new List<string>{MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>{
                            new Pair<float, string>(4f/10f,"[Action] Shock"),
                            new Pair<float, string>(3f/10f,"[Action] Intense Thrashing"),
                            new Pair<float, string>(2f/10f,"[Action] Electrocute"),
                            new Pair<float, string>(1f/10f,"[Action] Jitter")
                        })
                        ,"[Action] Spark","[Action] Short Circuit","[Action] Jitter"});
                    }
                    break;
                }
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
            // Harmony follow-ups are not chained onto the performance action.
            if(actionName != "[Performance Action] Demonic Tune")
            {
                ChainHarmonyAttacks(aiParams);
            }
        }

        /// <summary>
        /// After the enemy has used its performance, counts player turns under playerperfturncount.
        /// On the third turn it queues the dialogue and sets glam to the damage calculator's
        /// glamMax. The count stops at 3, so this happens once.
        /// </summary>
        void CorruptedBabbyPlayerTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            int perfCount = vars.ints.Get("playerperfturncount",0);
            if(perfCount < 3 && vars.bools.Get("performanceused",false))
            {
                ++perfCount;
                vars.ints.Set("playerperfturncount",perfCount);
                if(perfCount >= 3)
                {
                    DialogueInterruption interr = new DialogueInterruption("Dialogue/Bass Basement/When Babby uses Performance");
                    main.interruptionQueue.QueueInterruption(interr);

                    StatDamageCalculator dc = CommonObjects.GetDamageCalc();
                    main.ChangeGlam(dc.glamMax);
                }
            }
        }

        /// <summary>
        /// Phase 1 of the mad variant opens with a performance and then three attacks, one per
        /// turn.
        /// </summary>
        string[] madCorruptedBabbyPhase1Skills = new string[4]{"[Performance Action] Mad Demonic Tune","[Action] Mad Spark","[Action] Mad Short Circuit","[Action] Mad Jitter"};
        /// <summary>
        /// Same layout as the phase-2 list of the non-mad variant, with Mad names.
        /// </summary>
        string[] madCorruptedBabbyPhase2Skills = new string[4]{"[Action] Mad Erratic Thrashing","[Action] Mad Shock","[Action] Mad Erratic Thrashing","[Action] Mad Electrocute"};
        /// <summary>
        /// Follows the same phase layout as CorruptedBabbyTurn with Mad action names. Phase 3 is
        /// only forced while no enemy performance is active, so the opening performance can run at
        /// low health without being cut into phase 3. The first phase-3 turn queues a dialogue and
        /// plays a different performance. After that comes a four-step cycle whose first entry is a
        /// weighted pick of 3:2:1.
        /// </summary>
        void MadCorruptedBabbyTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Mad Spark";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            
            if(!selfComb.AbovePercentHealth(1f/2f) && !main.perfs.IsEnemyPerformanceActive())
            {
                vars.ints.Set("phase",3);
            }

            int phase = vars.ints.Get("phase",1);
            switch(phase)
            {
                case 1:
                {
                    int seq = vars.ints.Get("phase1seq",0);
                    actionName = madCorruptedBabbyPhase1Skills[seq];
                    ++seq;
                    vars.ints.Set("phase1seq",seq);
                    if(seq >= madCorruptedBabbyPhase1Skills.Length)
                    {
                        vars.ints.Set("phase",2);
                    }
                    break;
                }

                case 2:
                {
                    if(vars.ints.Get("phase2seq",0) < madCorruptedBabbyPhase2Skills.Length)
                    {
                        int seq = vars.ints.Get("phase2seq",0);
                        actionName = madCorruptedBabbyPhase2Skills[seq];
                        ++seq;
                        vars.ints.Set("phase2seq",seq);
                    }
                    else
                    {
                        List<Pair<float,string>> actionOptions = new List<Pair<float, string>>();
                        actionOptions.Add(new Pair<float, string>(4f/10f, "[Action] Mad Shock"));
                        actionOptions.Add(new Pair<float, string>(3f/10f, "[Action] Mad Erratic Thrashing"));
                        actionOptions.Add(new Pair<float, string>(2f/10f, "[Action] Mad Jitter"));
                        actionOptions.Add(new Pair<float, string>(1f/10f, "[Action] Mad Electrocute"));
                        actionName = MathHelper.SelectRandomWithWeights<string>(actionOptions);
                    }
                    break;
                }

                case 3:
                {
                    // Here performanceused is set by this method alone. The dialogue is queued in
                    // the same turn as the performance action.
                    if(!vars.bools.Get("performanceused",false))
                    {
                        vars.bools.Set("performanceused",true);
                        DialogueInterruption interr = new DialogueInterruption("Dialogue/Bass Basement/When Uber Babby glitches out");
                        main.interruptionQueue.QueueInterruption(interr);
                        actionName = "[Performance Action] Performance Not Found";
                    }
                    else
                    {
                        actionName = this.RepeatedSequence(vars,"phase3seq2",new List<string>{MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{
                            new Pair<float, string>(3f/10f,"[Action] Mad Shock"),
                            new Pair<float, string>(2f/10f,"[Action] Mad Intense Thrashing"),
                            new Pair<float, string>(1f/10f,"[Action] Mad Jitter"),
                        }),"[Action] Mad Spark","[Action] Mad Short Circuit","[Action] Mad Jitter"});
                    }
                    break;
                }
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
            // Harmony follow-ups are chained unless actionName equals one of the two performance
            // names listed here.
            if(actionName != "[Performance Action] Demonic Tune" && actionName != "[Performance Action] Performance Not Found")
            {
                ChainHarmonyAttacks(aiParams);
            }
        }

        /// <summary>
        /// Stored as an int under "state" by both Chuckridge routines.
        /// </summary>
        enum ChuckridgeState
        {
            Begin = 0,
            MinionsAlive = 1,
            MinionsDead = 2,
        }

        /// <summary>
        /// Minion-driven state machine. Before picking, it counts living minions, reads the
        /// performer's own bar polarity and counts positive measures on the performer's own stave
        /// (the local names say player and enemy, but both values come from the performer's
        /// selfStave). The stored state may then flip between MinionsAlive and MinionsDead before
        /// the switch reads it again. No harmony follow-ups are chained.
        /// </summary>
        void ChuckridgeTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Cuttlesong";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;

            int minionCount = aiParams.enemy.GetLivingMinions().Count;
            int state = vars.ints.Get("state",(int)ChuckridgeState.Begin);

            EffectPolarity playerbarPolarity = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect());
            List<Stave.Slot> enemyMeasures = aiParams.interr.performer.selfStave.GetMeasureEffects();

            int positiveCount = 0;
            foreach(var measure in enemyMeasures)
            {
                EffectPolarity polarity = EnumAccessors.GetPolarity(measure.effect);
                if(polarity == EffectPolarity.Positive)
                {
                    positiveCount++;
                }
            }

            if(minionCount > 0 && state == (int)ChuckridgeState.MinionsDead) // Minions were summoned after he was killed!
            {
                vars.ints.Set("state",(int)ChuckridgeState.MinionsAlive);
                // Resetting seq2 makes the minions-alive cycle restart from its first entry after
                // a re-summon.
                vars.ints.Set("seq2",0);
            }
            else if(minionCount <= 0 && state == (int)ChuckridgeState.MinionsAlive) // All minions died.
            {
                vars.ints.Set("state",(int)ChuckridgeState.MinionsDead);
                // Resetting seq3 makes the lament cycle start from Sad Country Song each time the
                // minions fall.
                vars.ints.Set("seq3",0);
            }

            // The state is read again so that a transition made above takes effect this same turn.
            switch(vars.ints.Get("state",(int)ChuckridgeState.Begin))
            {
                // The Begin turn always plays Cuttlesong and moves on to MinionsAlive. If no
                // minion is alive on the next turn, the transition check moves straight on to
                // MinionsDead.
                case (int)ChuckridgeState.Begin:
                {
                    actionName = "[Action] Cuttlesong";
                    vars.ints.Set("state",(int)ChuckridgeState.MinionsAlive);
                    break;
                }

                case (int)ChuckridgeState.MinionsAlive:
                {
                    // Five-step cycle. Entry 1 lifts when the own bar is not positive; entry 2 is
                    // Bottle Toss when every own measure is positive. An empty measure list also
                    // gives Bottle Toss, because 0 >= 0. The final equal-weight three-way pick is
                    // rolled on every call.
                    actionName = this.RepeatedSequence(vars,
                        "seq2",
                        new List<string>{
                            playerbarPolarity != EffectPolarity.Positive ? "[Action] Harmonic Lift" : "[Action] Bottle Toss",
                            positiveCount >= enemyMeasures.Count ? "[Action] Bottle Toss" : "[Action] Harmonic Cheer",
                            "[Action] Harmonic Healing",
                            "[Action] Bottle Toss",
                            MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                                new Pair<float, string>(1.0f, "[Action] Bottle Toss"),
                                new Pair<float, string>(1.0f, "[Action] Harmonic Cheer"),
                                new Pair<float, string>(1.0f, "[Action] Harmonic Healing"),
                            })
                        }
                    );
                    break;
                }

                case (int)ChuckridgeState.MinionsDead:
                {
                    actionName = this.RepeatedSequence(vars,
                        "seq3",
                        new List<string>{
                            "[Action] Sad Country Song",
                            "[Action] Lament",
                            "[Action] Cuttlesong"
                        }
                    );
                    break;
                }
            }
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Picks Cuttlenerf unless the opposing stave's bar is negative, in which case it picks
        /// Cuttlestrike.
        /// </summary>
        void CuttlefishATurn(EnemyAIParameters aiParams)
        {
            EffectPolarity barPolarity = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect());

            string actionName = barPolarity != EffectPolarity.Negative ? "[Action] Cuttlenerf" : "[Action] Cuttlestrike";
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Counts negative measures on the opposing stave. None, which includes an empty stave,
        /// picks Cuttlepain; one or more picks Cuttlestrike.
        /// </summary>
        void CuttlefishBTurn(EnemyAIParameters aiParams)
        {
            List<Stave.Slot> enemyMeasures = aiParams.interr.performer.selfStave.otherStave.GetMeasureEffects();
            int negativeCount = 0;
            foreach(var measure in enemyMeasures)
            {
                EffectPolarity polarity = EnumAccessors.GetPolarity(measure.effect);
                if(polarity == EffectPolarity.Negative)
                {
                    ++negativeCount;
                }
            }

            string actionName = negativeCount <= 0 ? "[Action] Cuttlepain" : "[Action] Cuttlestrike";
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Reads the current marker measure of main's action bar stave, not the performer's staves.
        /// A negative effect there picks Cuttleblock, otherwise Cuttlestrike.
        /// </summary>
        void CuttlefishCTurn(EnemyAIParameters aiParams)
        {
            EffectPolarity barPolarity = EnumAccessors.GetPolarity(main.actionBar.StaveRef.GetCurrentMarkerMeasure().effect);

            string actionName = barPolarity == EffectPolarity.Negative ? "[Action] Cuttleblock" : "[Action] Cuttlestrike";
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Same minion-driven state machine as ChuckridgeTurn, using the same variable keys and the
        /// same ChuckridgeState values, with Mad actions and Bottle Rain in place of Bottle Toss.
        /// </summary>
        void MadChuckridgeTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Mad Cuttlesong";
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;

            int minionCount = aiParams.enemy.GetLivingMinions().Count;
            int state = vars.ints.Get("state",(int)ChuckridgeState.Begin);

            EffectPolarity playerbarPolarity = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect());
            List<Stave.Slot> enemyMeasures = aiParams.interr.performer.selfStave.GetMeasureEffects();

            int positiveCount = 0;
            foreach(var measure in enemyMeasures)
            {
                EffectPolarity polarity = EnumAccessors.GetPolarity(measure.effect);
                if(polarity == EffectPolarity.Positive)
                {
                    positiveCount++;
                }
            }

            if(minionCount > 0 && state == (int)ChuckridgeState.MinionsDead) // Minions were summoned after he was killed!
            {
                vars.ints.Set("state",(int)ChuckridgeState.MinionsAlive);
                vars.ints.Set("seq2",0);
            }
            else if(minionCount <= 0 && state == (int)ChuckridgeState.MinionsAlive) // All minions died.
            {
                vars.ints.Set("state",(int)ChuckridgeState.MinionsDead);
                vars.ints.Set("seq3",0);
            }

            switch(vars.ints.Get("state",(int)ChuckridgeState.Begin))
            {
                case (int)ChuckridgeState.Begin:
                {
                    actionName = "[Action] Mad Cuttlesong";
                    vars.ints.Set("state",(int)ChuckridgeState.MinionsAlive);
                    break;
                }

                case (int)ChuckridgeState.MinionsAlive:
                {
                    actionName = this.RepeatedSequence(vars,
                        "seq2",
                        new List<string>{
                            playerbarPolarity != EffectPolarity.Positive ? "[Action] Harmonic Lift" : "[Action] Bottle Rain",
                            positiveCount >= enemyMeasures.Count ? "[Action] Bottle Rain" : "[Action] Mad Harmonic Cheer",
                            "[Action] Mad Harmonic Healing",
                            "[Action] Bottle Rain",
                            MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                                new Pair<float, string>(1.0f, "[Action] Bottle Rain"),
                                new Pair<float, string>(1.0f, "[Action] Mad Harmonic Cheer"),
                                new Pair<float, string>(1.0f, "[Action] Mad Harmonic Healing")
                            })
                        }
                    );
                    break;
                }

                case (int)ChuckridgeState.MinionsDead:
                {
                    actionName = this.RepeatedSequence(vars,
                        "seq3",
                        new List<string>{
                            "[Action] Mad Country Song",
                            "[Action] Lament",
                            "[Action] Mad Cuttlesong"
                        }
                    );
                    break;
                }
            }
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Mad version of CuttlefishATurn: Mad Cuttlenerf unless the opposing bar is negative.
        /// </summary>
        void MadCuttlefishATurn(EnemyAIParameters aiParams)
        {
            EffectPolarity barPolarity = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect());

            string actionName = barPolarity != EffectPolarity.Negative ? "[Action] Mad Cuttlenerf" : "[Action] Mad Cuttlestrike";
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Mad version of CuttlefishBTurn. No negative opposing measures picks Mad Cuttlepain.
        /// </summary>
        void MadCuttlefishBTurn(EnemyAIParameters aiParams)
        {
            List<Stave.Slot> enemyMeasures = aiParams.interr.performer.selfStave.otherStave.GetMeasureEffects();
            int negativeCount = 0;
            foreach(var measure in enemyMeasures)
            {
                EffectPolarity polarity = EnumAccessors.GetPolarity(measure.effect);
                if(polarity == EffectPolarity.Negative)
                {
                    ++negativeCount;
                }
            }

            string actionName = negativeCount <= 0 ? "[Action] Mad Cuttlepain" : "[Action] Mad Cuttlestrike";
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Tries a one-time Cuttlelock first. lockmovedone is only set when the lock is actually
        /// used, so while some enemy in targeting already holds a key, the check is repeated on
        /// later turns. Once the lock is used, it falls back to the marker-measure rule of
        /// CuttlefishCTurn.
        /// </summary>
        void MadCuttlefishCTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Mad Cuttlestrike";

            if(!aiParams.enemy.variables.bools.Get("lockmovedone",false) && main.targeting.GetEnemies().All(e => !e.HasKey)) // No one has a lock
            {
                actionName = "[Action] Cuttlelock";
                aiParams.enemy.variables.bools.Set("lockmovedone",true);
            }
            else
            {
                EffectPolarity barPolarity = EnumAccessors.GetPolarity(main.actionBar.StaveRef.GetCurrentMarkerMeasure().effect);
                actionName = barPolarity == EffectPolarity.Negative ? "[Action] Mad Cuttleblock" : "[Action] Mad Cuttlestrike";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Path prefix for the conversations queued by NelDummyPlayerTurn; the conversation name is
        /// appended to it.
        /// </summary>
        const string NelFolder = "Dialogue/Bopstead/Bopstead P0/Bopstead01/Artist's House/";
        /// <summary>
        /// Runs on each player turn against this dummy. If the player's interruption came from
        /// equipment, one of three Lua flags is set by that equipment's name. A dialogue is then
        /// queued by turn count.
        /// </summary>
        void NelDummyPlayerTurn(EnemyAIParameters aiParams)
        {
            if(aiParams.interr.originalEquipment != null)
            {
                switch(aiParams.interr.originalEquipment.Name)
                {
                    case "[Mod] Hair Shredder":
                    {
                        DialogueLua.SetVariable("SideGigBopstead03.HairShredder",true);
                        break;
                    }

                    case "[Mod] Zero Hertz":
                    {
                        // The Whale flag is only set once SideGigBasement02.Status is at least 2.
                        if(DialogueLua.GetVariable("SideGigBasement02.Status").AsInt >= 2)
                        {
                            DialogueLua.SetVariable("SideGigBopstead03.Whale",true);
                        }
                        break;
                    }

                    case "[Mod] Basketball":
                    {
                        DialogueLua.SetVariable("SideGigBopstead03.Dunk",true);
                        break;
                    }
                }
            }

            // playerTurnNumber starts at 1 and goes up every call. Turns 1 and 2 queue
            // NelBattle02; turn 3 and every later turn queue NelBattle03.
            int state = aiParams.enemy.variables.ints.Get("playerTurnNumber",1);
            if(state >= 3)
            {
                main.interruptionQueue.QueueInterruption(new DialogueInterruption(NelFolder+"NelBattle03"));
            }
            else
            {
                main.interruptionQueue.QueueInterruption(new DialogueInterruption(NelFolder+"NelBattle02"));
            }
            aiParams.enemy.variables.ints.Set("playerTurnNumber", state+1);
        }

        /// <summary>
        /// Path prefix for the combat tutorial conversations.
        /// </summary>
        const string BriffFolder = "Dialogue/Bopstead/Bopstead P0/Bopstead01/Faye+Briff's House/BS01-CombatTutorial/";
        /// <summary>
        /// On each player turn, queues the next tutorial conversation. Indexes 1 to 4 map to Tut02
        /// through Tut05. Later indexes queue nothing, but the index still goes up.
        /// </summary>
        void BriffTutorialPlayerTurn(EnemyAIParameters aiParams)
        {
            InterruptionQueue queue = main.interruptionQueue;

            int state = aiParams.enemy.variables.ints.Get("tutorialIndex",1);
            switch(state)
            {
                case 1:
                {
                    queue.QueueInterruption(new DialogueInterruption(BriffFolder+"BS01-Tut02"));
                    break;
                }

                case 2:
                {
                    queue.QueueInterruption(new DialogueInterruption(BriffFolder+"BS01-Tut03"));
                    break;
                }

                case 3:
                {
                    queue.QueueInterruption(new DialogueInterruption(BriffFolder+"BS01-Tut04"));
                    break;
                }

                case 4:
                {
                    queue.QueueInterruption(new DialogueInterruption(BriffFolder+"BS01-Tut05"));
                    break;
                }
            }

            aiParams.enemy.variables.ints.Set("tutorialIndex", state+1);
        }

        /// <summary>
        /// The int values 0, 1 and 2 are stored under "active", passed to EnemySwapInterruption and
        /// used as indexes into ultChampInspireActionNames, so the order here must match that list.
        /// </summary>
        enum UltChampBandMembers
        {
            IRIS,
            RUDI,
            SPLASH,
        }

        /// <summary>
        /// Nine-entry rotation of active members. UltChampSwap advances the stored index before
        /// reading it, so the first swap from the default 0 reads index 1 (RUDI).
        /// </summary>
        static List<UltChampBandMembers> ultChampSwapOrder = new List<UltChampBandMembers>
        {
            UltChampBandMembers.IRIS,UltChampBandMembers.RUDI,UltChampBandMembers.SPLASH,UltChampBandMembers.RUDI,UltChampBandMembers.IRIS,UltChampBandMembers.SPLASH,UltChampBandMembers.IRIS,UltChampBandMembers.SPLASH,UltChampBandMembers.RUDI
        };
        /// <summary>
        /// Indexed by the active member's int in UltChampPlayerTurn.
        /// </summary>
        static List<string> ultChampInspireActionNames = new List<string>
        {
            "[Action] Iris-Skill04","[Action] Rudi-Skill04","[Action] Splash-Skill04"
        };
        /// <summary>
        /// Performer of the previous player turn. The same performer acting twice in a row inspires
        /// the enemy. The field is cleared once the inspired skill is used, so the next player turn
        /// starts a fresh comparison.
        /// </summary>
        WorldCombatant ultChampPrevPlayer = null;
        /// <summary>
        /// Reads the active member and the phase (1 while above 20% health, else 2), then asks the
        /// phase helper for that member's skill. A "swap" result is not a database name:
        /// UltChampSwap changes the member and runs this method again. Because the swap resets
        /// "sequence" to 0, the second call returns a real skill, so the recursion goes only one
        /// level deep.
        /// </summary>
        void UltChampTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Iris-Skill01";
            UltChampBandMembers member = (UltChampBandMembers)vars.ints.Get("active",(int)UltChampBandMembers.IRIS);
            int phase = (aiParams.enemy.CombatantRef.AbovePercentHealth(2f/10f)) ? 1 : 2;
            switch(member)
            {
                case UltChampBandMembers.IRIS:
                {
                    if(phase == 1)
                    {
                        actionName = UltChampPhase1(aiParams,"[Action] Iris-Skill03","[Action] Iris-Skill01","[Action] Iris-Skill02");
                    }
                    else
                    {
                        actionName = UltChampPhase2(aiParams,"[Action] Iris-Skill03","[Action] Iris-Skill02");
                    }
                    break;
                }

                case UltChampBandMembers.RUDI:
                {
                    if(phase == 1)
                    {
                        actionName = UltChampPhase1(aiParams,"[Action] Rudi-Skill03","[Action] Rudi-Skill01","[Action] Rudi-Skill02");
                    }
                    else
                    {
                        actionName = UltChampPhase2(aiParams,"[Action] Rudi-Skill03","[Action] Rudi-Skill02");
                    }
                    break;
                }

                case UltChampBandMembers.SPLASH:
                {
                    if(phase == 1)
                    {
                        actionName = UltChampPhase1(aiParams,"[Action] Splash-Skill03","[Action] Splash-Skill01","[Action] Splash-Skill02");
                    }
                    else
                    {
                        actionName = UltChampPhase2(aiParams,"[Action] Splash-Skill03","[Action] Splash-Skill02");
                    }
                    break;
                }
            }

            if(actionName == "swap")
            {
                this.UltChampSwap(aiParams, false);
                return;
            }

            Item actionItem = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        // Inspired Skill, skill01, skill02
        string UltChampPhase1(EnemyAIParameters aiParams, string inspiredSkill, string skill01, string skill02)
        {
            // Phase-1 helper; the three strings are the inspired skill, skill01 and skill02. If a
            // player turn set inspired, the swap is chained onto this turn's interruption instead
            // of being queued. The flag and the previous performer are then cleared and the
            // inspired skill is returned.
            AIVariables vars = aiParams.enemy.variables;

            if(vars.bools.Get("inspired",false))
            {
                this.UltChampSwap(aiParams,true);
                vars.bools.Set("inspired",false);
                ultChampPrevPlayer = null;
                return inspiredSkill;
            }
            else
            {
                // Two-step cycle under "sequence": skill01, then a 50/50 pick between skill02 and
                // a swap. The coin is flipped on every call, even on skill01 turns.
                return this.RepeatedSequence(vars,"sequence",new List<string>{skill01,MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>
                {
                    new Pair<float, string>(1f/2f,skill02),
                    new Pair<float,string>(1f/2f,"swap")
                })});
            }
        }

        /// <summary>
        /// Phase-2 helper with the same inspired handling; when not inspired, it alternates the
        /// non-inspired skill with a swap every other turn.
        /// </summary>
        string UltChampPhase2(EnemyAIParameters aiParams, string inspiredSkill, string noninspiredSkill)
        {
            AIVariables vars = aiParams.enemy.variables;

            if(vars.bools.Get("inspired",false))
            {
                this.UltChampSwap(aiParams,true);
                vars.bools.Set("inspired",false);
                ultChampPrevPlayer = null;
                return inspiredSkill;
            }
            else
            {
                return this.RepeatedSequence(vars,"sequence",new List<string>{noninspiredSkill,"swap"});
            }
        }

        /// <summary>
        /// Advances swapsequence modulo 9, sets "active" to that member and resets "sequence", then
        /// builds the swap interruption. Example: stored 8 becomes (8+1)%9 = 0, which is IRIS. With
        /// chainSwap the swap rides on the current action. Without it, the swap is queued
        /// immediately and UltChampTurn runs again so the new member fills interr.action.
        /// </summary>
        void UltChampSwap(EnemyAIParameters aiParams, bool chainSwap)
        {
            AIVariables vars = aiParams.enemy.variables;
            int swapSequence = vars.ints.Get("swapsequence",0);
            swapSequence = (swapSequence+1)%ultChampSwapOrder.Count;
            vars.ints.Set("swapsequence",swapSequence);
            int member = (int)ultChampSwapOrder[swapSequence];
            vars.ints.Set("sequence",0);
            vars.ints.Set("active",member);
            EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,member);

            if(chainSwap)
            {
                aiParams.interr.customChainedInterruptions.Add(swap);
            }
            else
            {
                main.interruptionQueue.QueueImmediateInterruption(swap);
                this.UltChampTurn(aiParams);
            }
        }

        /// <summary>
        /// On death, reuses the passed interruption with Iris-Skill05 and queues it immediately. If
        /// a member other than member 0 is active, it also queues an immediate swap back to member
        /// 0.
        /// </summary>
        void UltChampOnDeath(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            aiParams.interr.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Iris-Skill05");
            main.interruptionQueue.QueueImmediateInterruption(aiParams.interr);

            if(vars.ints.Get("active",0) != 0)
            {
                main.interruptionQueue.QueueImmediateInterruption(new EnemySwapInterruption(aiParams.enemy,0));
            }
        }

        /// <summary>
        /// Runs on each player turn. When the enemy is alive, not already inspired and the same
        /// performer acts twice in a row, it queues the active member's inspire action and sets
        /// inspired. UltChampPhase1 and UltChampPhase2 then consume that flag. The performer is
        /// recorded on every call.
        /// </summary>
        void UltChampPlayerTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            if(!aiParams.enemy.CombatantRef.IsDead() && !vars.bools.Get("inspired",false) && ultChampPrevPlayer == aiParams.interr.performer)
            {
                int member = vars.ints.Get("active",0);
                Item inspiredAction = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(ultChampInspireActionNames[member]);
                ActionInterruption inspired = new ActionInterruption();
                inspired.action = inspiredAction;
                inspired.performer = aiParams.enemy.WorldComb;
                main.interruptionQueue.QueueInterruption(inspired);
                vars.bools.Set("inspired",true);
            }
            ultChampPrevPlayer = aiParams.interr.performer;
        }

        /// <summary>
        /// Int values are stored under "active" and passed to EnemySwapInterruption: RONABOT 0,
        /// TRISTA 1, HEADBANG 2.
        /// </summary>
        enum MutillaBandMembers
        {
            RONABOT, TRISTA, HEADBANG
        }
        /// <summary>
        /// Dispatches on the active member. RONABOT never returns a swap on its own; MutillaOnHit
        /// moves it to TRISTA. TRISTA and HEADBANG end their cycles with a sentinel ("swapheadbang"
        /// or "swaptrista") that MutillaSwap turns into a member change. MutillaSwap then runs this
        /// method again.
        /// </summary>
        void MutillaTurn(EnemyAIParameters aiParams)
        {
            
            AIVariables vars = aiParams.enemy.variables;
            
            string actionName = "[Action] Rona01";
            MutillaBandMembers member = (MutillaBandMembers)vars.ints.Get("active",(int)MutillaBandMembers.RONABOT);
            switch(member)
            {
                case MutillaBandMembers.RONABOT:
                {
                    actionName = RonaAction(aiParams,"[Action] RonaBot04");
                    break;
                }

                case MutillaBandMembers.TRISTA:
                {
                    // Rolled once per call and placed in both middle slots of the four-step Trista
                    // cycle.
                    string normalSkill = MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>{
                        new Pair<float,string>(1f/2f,"[Action] Trista02"),new Pair<float,string>(1f/2f,"[Action] Trista03")
                    });
                    actionName = this.RepeatedSequence(
                        vars, "sequence", new List<string>{
                            "[Action] Trista01",normalSkill,normalSkill,"swapheadbang"
                        }
                    );
                    break;
                }

                case MutillaBandMembers.HEADBANG:
                {
                    actionName = this.RepeatedSequence(
                        vars, "sequence", new List<string>{
                            "[Action] Headbang01","[Action] Headbang01","[Action] Headbang02","[Action] Headbang03","swaptrista"
                        }
                    );
                    break;
                }
            }

            if(actionName == "swapheadbang")
            {
                this.MutillaSwap(aiParams,MutillaBandMembers.HEADBANG);
                return;
            }
            if(actionName == "swaptrista")
            {
                this.MutillaSwap(aiParams,MutillaBandMembers.TRISTA);
                return;
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Resets "sequence" and sets "active" before queueing the swap and calling MutillaTurn
        /// again. Because of that, the new member starts at the first entry of its cycle, which is
        /// never a sentinel, so the recursion stops after one level.
        /// </summary>
        void MutillaSwap(EnemyAIParameters aiParams,MutillaBandMembers member)
        {
            AIVariables vars = aiParams.enemy.variables;
            vars.ints.Set("sequence",0);
            vars.ints.Set("active",(int)member);
            EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,(int)member);
            main.interruptionQueue.QueueImmediateInterruption(swap);
            this.MutillaTurn(aiParams);
        }

        /// <summary>
        /// Once health is no longer above half, this runs once (guarded by ronaexploded). It adds
        /// three post-interruptions to the hit in order: the RonaBot01 explosion, a swap to TRISTA
        /// and a dialogue. "active" and "sequence" are set right away, so the next MutillaTurn
        /// already uses TRISTA's cycle.
        /// </summary>
        void MutillaOnHit(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            if(!vars.bools.Get("ronaexploded",false) && !aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f))
            {
                vars.bools.Set("ronaexploded",true);
                ActionInterruption explosion = new ActionInterruption();
                explosion.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] RonaBot01");
                explosion.performer = aiParams.enemy.WorldComb;
                aiParams.interr.postInterruptions.Add(explosion);

                int member = (int)MutillaBandMembers.TRISTA;
                vars.ints.Set("sequence",0);
                vars.ints.Set("active",member);
                EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,member);
                aiParams.interr.postInterruptions.Add(swap);

                DialogueInterruption bg = new DialogueInterruption("Combat/Rona Bot Exploding");
                aiParams.interr.postInterruptions.Add(bg);
            }
        }

        /// <summary>
        /// Indexes passed to GetMinion for the two Maelstrona parts.
        /// </summary>
        enum MaelstronaMinions
        {
            ARMS = 0,
            WINGS = 1,
        }

        /// <summary>
        /// Dispatches on the string state: "main" runs MaelMainSequence and "oblivion" runs
        /// MaelOblivionSequence. Both helpers share the "sequence" key, and each state change sets
        /// it to 0 so the other helper starts at its first step.
        /// </summary>
        void MaelstronaTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] MaelstronaSkill01";
            AIVariables vars = aiParams.enemy.variables;

            string state = vars.strings.Get("state","main");

            switch(state)
            {
                case "main":
                    actionName = MaelMainSequence(aiParams);;
                    break;

                case "oblivion":
                    actionName = MaelOblivionSequence(aiParams);
                    break;
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Swaps the stats/AI record by health fraction, in bands 0.81 and up, 0.61, 0.41, 0.21 and
        /// below. Example: 0.65 is below 0.81 but at least 0.61, so the "80" record is used. Called
        /// when entering oblivion; MaelMainSequence resets to the base record on every main turn.
        /// </summary>
        void MaelFormChange(EnemyAIParameters aiParams)
        {
            float healthPercent = aiParams.enemy.CombatantRef.PercentHealth();

            string enemyAI = "[Enemy] Maelstrona 100";
            if(healthPercent >= 81f/100f)
            {
                enemyAI = "[Enemy] Maelstrona 100";
            }
            else if(healthPercent >= 61f/100f)
            {
                enemyAI = "[Enemy] Maelstrona 80";
            }
            else if(healthPercent >= 41f/100f)
            {
                enemyAI = "[Enemy] Maelstrona 60";
            }
            else if(healthPercent >= 21f/100f)
            {
                enemyAI = "[Enemy] Maelstrona 40";
            }
            else
            {
                enemyAI = "[Enemy] Maelstrona 20";
            }
            
            aiParams.enemy.SetStatsAndAI(enemyAI);
        }

        /// <summary>
        /// Main-state turn. It first resets the stats record, then handles the destroyed-part
        /// counter, then runs a five-step sequence. The local wings holds the minion at index 0
        /// (ARMS) and arms holds index 1 (WINGS); every choice below follows those local names.
        /// </summary>
        string MaelMainSequence(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] MaelstronaSkill01";

            AIVariables vars = aiParams.enemy.variables;
            Combatant selfComb = aiParams.enemy.CombatantRef;
            Minion wings = aiParams.enemy.GetMinion((int)MaelstronaMinions.ARMS);
            Minion arms = aiParams.enemy.GetMinion((int)MaelstronaMinions.WINGS);

            int destroyedTurns = vars.ints.Get("DestroyedTurns",0);

            aiParams.enemy.SetStatsAndAI("[Enemy] Maelstrona");
            // If either minion destroyed
            if(!wings.IsOut() || !arms.IsOut())
            {
                // DestroyedTurns counts turns while at least one part is down. Example: 0 goes to
                // 1, then to 2; on the third such turn it resets and returns Skill11 (both down),
                // Skill10 or Skill09. Those early returns skip storing "sequence", so the main
                // rotation resumes where it was.
                if(destroyedTurns >= 2)
                {
                    vars.ints.Set("DestroyedTurns",0);
                    // If both destroyed
                    if(!wings.IsOut() && !arms.IsOut())
                    {
                        return "[Action] MaelstronaSkill11";
                    }
                    else if(!wings.IsOut())
                    {
                        return "[Action] MaelstronaSkill10";
                    }
                    else if(!arms.IsOut())
                    {
                        return "[Action] MaelstronaSkill09";
                    }
                }
                else
                {
                    ++destroyedTurns;
                    vars.ints.Set("DestroyedTurns",destroyedTurns);
                }
            }


            int seq = vars.ints.Get("sequence",0);
            switch(seq)
            {   
                case 0:
                    actionName = "[Action] MaelstronaSkill01";
                    ++seq;
                    break;

                case 1:
                {
                    // Weights Skill03 by the remaining health fraction and Skill01 by the missing
                    // part. Example: at 0.7 health the weights are 0.7 and 0.3.
                    float healthPercent = selfComb.PercentHealth();
                    float r_healthPercent = 1f-healthPercent;
                    List<Pair<float, string>> action3Choice = new List<Pair<float, string>>();
                    action3Choice.Add(new Pair<float, string>(healthPercent, "[Action] MaelstronaSkill03"));
                    action3Choice.Add(new Pair<float, string>(r_healthPercent, "[Action] MaelstronaSkill01"));
                    actionName = MathHelper.SelectRandomWithWeights(action3Choice);
                    ++seq;
                    break;
                }

                case 2:
                {
                    List<Pair<float, string>> action2Choice = new List<Pair<float, string>>();
                    action2Choice.Add(new Pair<float, string>(1f / 2f, "[Action] MaelstronaSkill01"));
                    action2Choice.Add(new Pair<float, string>(1f / 2f, "[Action] MaelstronaSkill13"));
                    actionName = MathHelper.SelectRandomWithWeights(action2Choice);
                    ++seq;
                    break;
                }

                case 3:
                {
                    // With both parts down, oblivion's capture is skipped. Skill11 plays and the
                    // sequence moves to step 4, which enters oblivion on the next turn.
                    if(!wings.IsOut() && !arms.IsOut()) // If both minions are Destroyed, skip obscured intention
                    {
                        vars.ints.Set("DestroyedTurns",0);
                        actionName = "[Action] MaelstronaSkill11";
                        ++seq;
                        break;
                    }
                    else // Otherwise, trigger obscured
                    {
                        // Enters oblivion and picks which part to capture.
                        // UnityEngine.Random.Range(1,3) on ints returns 1 or 2. If only one part
                        // is out, that part is chosen (1 for the local wings, 2 for arms). The
                        // captured part's current health fraction is stored in CapturedMinionHP
                        // for MaelOblivionSequence to compare against.
                        vars.strings.Set("state","oblivion");
                        seq = 0;
                        MaelFormChange(aiParams);
                        actionName = "[Action] MaelstronaSkill04";
                        int random = 1;
                        if(wings.IsOut() && arms.IsOut())
                        {
                            random = UnityEngine.Random.Range(1,3);
                        }
                        else if(wings.IsOut())
                        {
                            random = 1;
                        }
                        else if(arms.IsOut())
                        {
                            random = 2;
                        }
                        string modifier2 = "[Action] MaelstronaSkill06";

                        ActionInterruption modifier2InterruptChain = new ActionInterruption();
                        if(random == 1)
                        {
                            vars.floats.Set("CapturedMinionHP", wings.GetEnemy().CombatantRef.PercentHealth());
                            modifier2 = "[Action] MaelstronaSkill06";
                        }
                        else
                        {
                            vars.floats.Set("CapturedMinionHP", arms.GetEnemy().CombatantRef.PercentHealth());
                            modifier2 = "[Action] MaelstronaSkill05";
                        }
                        // The capture action is chained after Skill04. Its dialogue is attached
                        // only the first time, tracked with OblivionConvoPlayed.
                        modifier2InterruptChain.performer = aiParams.interr.performer;
                        modifier2InterruptChain.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(modifier2);
                        if(!vars.bools.Get("OblivionConvoPlayed",false))
                        {
                            vars.bools.Set("OblivionConvoPlayed",true);
                            modifier2InterruptChain.postInterruptions.Add(new DialogueInterruption("Combat/Maelstrona Oblivion"));
                        }
                        aiParams.interr.chainedActions.AddToBack(modifier2InterruptChain);
                        
                        // PartTarget tells MaelOblivionSequence which part to measure; 0 means
                        // none is held.
                        vars.ints.Set("PartTarget",random);
                    }
                    break;
                }

                // Reached after the both-destroyed branch of step 3. It enters oblivion without
                // setting PartTarget, so the oblivion turns use whatever value is already stored.
                case 4:
                    actionName = "[Action] MaelstronaSkill04";
                    vars.strings.Set("state","oblivion");
                    seq = 0;
                    MaelFormChange(aiParams);
                    break;
            }
            vars.ints.Set("sequence",seq);
            return actionName;
        }

        /// <summary>
        /// Three oblivion turns: Skill12, then a check on the captured part, then Skill03 with a
        /// return to "main" at sequence 0.
        /// </summary>
        string MaelOblivionSequence(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] MaelstronaSkill12";

            AIVariables vars = aiParams.enemy.variables;
            Minion wings = aiParams.enemy.GetMinion((int)MaelstronaMinions.ARMS);
            Minion arms = aiParams.enemy.GetMinion((int)MaelstronaMinions.WINGS);

            int seq = vars.ints.Get("sequence",0);

            switch(seq)
            {
                case 0:
                    actionName = "[Action] MaelstronaSkill12";
                    ++seq;
                    break;

                case 1:
                {
                    // If the captured part is gone (end health 0) or has lost at least 0.4 of its
                    // health since capture, it is released: PartTarget becomes 0 and Skill08 or
                    // Skill07 is played. Otherwise Skill02. Example: captured at 0.9 and now at
                    // 0.45, the loss is 0.45, so it is released. A part that is not out counts as
                    // 0 health.
                    int part = vars.ints.Get("PartTarget",0);
                    float startHealth = vars.floats.Get("CapturedMinionHP",0f);
                    if(part == 0)
                    {
                        actionName = "[Action] MaelstronaSkill02";
                    }
                    else if(part == 1)
                    {
                        float endHealth = wings.IsOut() ? wings.GetEnemy().CombatantRef.PercentHealth() : 0f;
                        float damagePercent = startHealth - endHealth;
                        if(endHealth == 0 || damagePercent >= 0.4f)
                        {
                            vars.ints.Set("PartTarget",0);
                            actionName = "[Action] MaelstronaSkill08";
                        }
                        else
                        {
                            actionName = "[Action] MaelstronaSkill02";
                        }
                    }
                    else
                    {
                        float endHealth = arms.IsOut() ? arms.GetEnemy().CombatantRef.PercentHealth() : 0f;
                        float damagePercent = startHealth - endHealth;
                        if(endHealth == 0 || damagePercent >= 0.4f)
                        {
                            vars.ints.Set("PartTarget",0);
                            actionName = "[Action] MaelstronaSkill07";
                        }
                        else
                        {
                            actionName = "[Action] MaelstronaSkill02";
                        }
                    }
                    ++seq;
                    break;
                }

                case 2:
                    actionName = "[Action] MaelstronaSkill03";
                    vars.strings.Set("state","main");
                    seq = 0;
                    break;
            }

            vars.ints.Set("sequence",seq);
            return actionName;
        }

        /// <summary>
        /// Uses "sequence" as a small state machine: steps 0 and 1 play Skill01. Step 2 flips a
        /// coin and only advances on Skill02. Step 3 plays Skill03, then step 4 plays Skill04 and
        /// loops back to step 2. Example run: 01, 01, 01 (coin), 02, 03, 04, then step 2 again.
        /// </summary>
        void MaelArmTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            string actionName = "[Action] MaelArmSkill01";
            int seq = vars.ints.Get("sequence",0);
            switch(seq)
            {
                case 0:
                case 1:
                    actionName = "[Action] MaelArmSkill01";
                    ++seq;
                    break;

                case 2:
                    List<Pair<float, string>> actionChoice = new List<Pair<float, string>>();
                    actionChoice.Add(new Pair<float, string>(1f / 2f, "[Action] MaelArmSkill01"));
                    actionChoice.Add(new Pair<float, string>(1f / 2f, "[Action] MaelArmSkill02"));
                    actionName = MathHelper.SelectRandomWithWeights(actionChoice);
                    if(actionName == "[Action] MaelArmSkill02")
                    {
                        ++seq;
                    }

                    break;

                case 3:
                    actionName = "[Action] MaelArmSkill03";
                    ++seq;
                    break;

                case 4:
                    actionName = "[Action] MaelArmSkill04";
                    seq = 2;
                    break;
            }
            vars.ints.Set("sequence",seq);

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// When the arm dies, it sends its final action at whichever enemy still has minions.
        /// </summary>
        void MaelArmOnDeath(EnemyAIParameters aiParams)
        {
            MaelUseActionOnMaelstrona(aiParams,"[Action] MaelArmSkill05");
        }

        /// <summary>
        /// Five-step cycle. Step 2 plays Skill02 unless the own bar is positive. Steps 3 and 4 are
        /// independent coin flips, and step 5 depends on the performer's health against the 40%
        /// line. All five entries are evaluated on every call.
        /// </summary>
        void MaelWingTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            string actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                "[Action] MaelWingSkill01",
                EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) != EffectPolarity.Positive ? "[Action] MaelWingSkill02" : "[Action] MaelWingSkill03",
                MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f, "[Action] MaelWingSkill01"),
                    new Pair<float, string>(1f/2f, "[Action] MaelWingSkill03")
                }),
                MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f, "[Action] MaelWingSkill01"),
                    new Pair<float, string>(1f/2f, "[Action] MaelWingSkill03")
                }),
                aiParams.interr.performer.CombatantRef.AbovePercentHealth(4f/10f) ? "[Action] MaelWingSkill03" : "[Action] MaelWingSkill04"
            });

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void MaelWingOnDeath(EnemyAIParameters aiParams)
        {
            MaelUseActionOnMaelstrona(aiParams,"[Action] MaelWingSkill05");
        }

        /// <summary>
        /// Picks the last enemy in targeting that still has at least one minion and queues an
        /// immediate action by the dying enemy with that enemy as the single target. If no such
        /// enemy remains, nothing is queued.
        /// </summary>
        void MaelUseActionOnMaelstrona(EnemyAIParameters aiParams, string actionName)
        {
            WorldCombatant targetComb = null;
            foreach(var e in main.targeting.GetEnemies())
            {
                if(e.MinionCount() > 0)
                {
                    targetComb = e.WorldComb;
                }
            }

            if(targetComb != null)
            {
                ActionInterruption interr1 = new ActionInterruption();
                interr1.performer = aiParams.enemy.WorldComb;
                interr1.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
                interr1.singleTarget = targetComb;
                main.interruptionQueue.QueueImmediateInterruption(interr1);
            }
        }

        /// <summary>
        /// Success/fail weights for each skating step, indexed by "sequence". The success weight
        /// drops by 0.2 per step, from certain success at step 0 to zero at step 5.
        /// </summary>
        static List<Pair<float,float>> kkwakFinalSkatingChances = new List<Pair<float, float>>
        {
            new Pair<float, float>(1f, 0f),
            new Pair<float, float>(8f/10f, 2f/10f),
            new Pair<float, float>(6f/10f, 4f/10f),
            new Pair<float, float>(4f/10f, 6f/10f),
            new Pair<float, float>(2f/10f, 8f/10f),
            new Pair<float, float>(0f, 1f)
        };
        /// <summary>
        /// Indexed by HypeAmount - 1; HypeAmount is clamped to 0..4, so a positive amount maps to
        /// indexes 0..3.
        /// </summary>
        static List<string> kkwakFinalHypeChains = new List<string>
        {
            "[Action] Kkwak2Hype1","[Action] Kkwak2Hype2","[Action] Kkwak2Hype3","[Action] Kkwak2Hype4"
        };
        /// <summary>
        /// Three string states. "main" checks in priority order: a player performance is active;
        /// the own stave is full of KkwakHypeUltra; phase 2 has begun but RHSummon has not been
        /// used; otherwise the normal cycle. "skating" rolls from the chance table, and "recovery"
        /// returns to main with +1 hype.
        /// </summary>
        void KkwakFinalTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Kkwak2Skill01";
            int seq = vars.ints.Get("sequence",0);
            int phase = aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f) ? 1 : 2;
            int sequenceLength = phase == 1 ? 3 : 4;

            switch(vars.strings.Get("state","main"))
            {
                case "main":
                {
                    // Answers an active player performance with Skill11, takes 4 hype and ends the
                    // performance afterwards.
                    if(main.perfs.IsPlayerPerformanceActive())
                    {
                        actionName = "[Action] Kkwak2Skill11";
                        KkwakFinalChangeHypeAmount(aiParams,-4);
                        aiParams.interr.postInterruptions.Add(new PerformanceEndInterruption());
                    }
                    else if(aiParams.enemy.WorldComb.selfStave.GetMeasureEffects().All(slot => slot.effect.LookupValue("CodeName") == "KkwakHypeUltra"))
                    {
                        actionName = "[Action] Kkwak2Skill08";
                        KkwakFinalChangeHypeAmount(aiParams,-4);
                        vars.strings.Set("state","skating");
                        vars.ints.Set("sequence",0);
                    }
                    else if(phase == 2 && !vars.bools.Get("RHSummon",false))
                    {
                        actionName = "[Action] Kkwak2Skill07";
                        vars.bools.Set("RHSummon",true);
                    }
                    else
                    {
                        // The normal cycle is 3 turns long in phase 1 and 4 in phase 2: Skill01
                        // first, then remix abilities. Example: in phase 2 a stored 3 returns a
                        // remix and stores (3+1)%4 = 0.
                        if(seq == 0)
                        {
                            actionName = "[Action] Kkwak2Skill01";
                        }
                        else
                        {
                            actionName = KkwakFinalRemixAbility(aiParams);
                        }
                        seq = (seq+1)%sequenceLength;
                        vars.ints.Set("sequence",seq);
                    }
                    break;
                }

                case "skating":
                {
                    // Each success moves one row down the table. Example: at step 2 the weights
                    // are 0.6 success and 0.4 fail. A fail switches to recovery and resets the
                    // step.
                    Pair<float,float> chances = kkwakFinalSkatingChances[seq];
                    actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(chances.first, "[Action] Kkwak2Skill09"),
                        new Pair<float, string>(chances.second, "[Action] Kkwak2Skill09-Fail")
                    });
                    if(actionName == "[Action] Kkwak2Skill09-Fail")
                    {
                        vars.strings.Set("state","recovery");
                        vars.ints.Set("sequence",0);
                    }
                    else
                    {
                        seq++;
                        vars.ints.Set("sequence",seq);
                    }
                    break;
                }

                case "recovery":
                {
                    actionName = "[Action] Kkwak2Skill10";
                    vars.strings.Set("state","main");
                    vars.ints.Set("sequence",0);
                    KkwakFinalChangeHypeAmount(aiParams,1);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Reads the opposing stave. If every opposing measure is positive, it alternates Skill03
        /// and Skill05 via "what". Otherwise, if the opposing bar is positive, it alternates
        /// Skill04 and Skill02 via "weak". Otherwise two Doubles are followed by a 50/50 pick of
        /// Skill03 or Skill04. Example: a double count of 0 gives Double, Double, then the random
        /// pick with the count reset to 0.
        /// </summary>
        string KkwakFinalRemixAbility(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            int doubleCount = vars.ints.Get("double",0);
            string actionName = "[Action] Kkwak2Skill02";

            if(aiParams.enemy.WorldComb.selfStave.otherStave.GetMeasureEffects().All(slot => EnumAccessors.GetPolarity(slot.effect) == EffectPolarity.Positive))
            {
                if(vars.bools.Get("what",false))
                {
                    actionName = "[Action] Kkwak2Skill05";
                    vars.bools.Set("what",false);
                }
                else
                {
                    actionName = "[Action] Kkwak2Skill03";
                    vars.bools.Set("what",true);
                }
            }
            else if(EnumAccessors.GetPolarity(aiParams.enemy.WorldComb.selfStave.otherStave.GetBarEffect()) == EffectPolarity.Positive)
            {
                if(vars.bools.Get("weak",false))
                {
                    actionName = "[Action] Kkwak2Skill02";
                    vars.bools.Set("weak",false);
                }
                else
                {
                    actionName = "[Action] Kkwak2Skill04";
                    vars.bools.Set("weak",true);
                }
            }
            else if(doubleCount >= 2)
            {
                actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f, "[Action] Kkwak2Skill03"),
                    new Pair<float, string>(1f/2f, "[Action] Kkwak2Skill04")
                });
                doubleCount = 0;
            }
            else
            {
                actionName = "[Action] Kkwak2Skill01-Double";
                doubleCount++;
            }

            vars.ints.Set("double",doubleCount);
            // Every remix turn also chains a hype action and adds 1 hype.
            KkwakFinalChainHype(aiParams);
            return actionName;
        }

        /// <summary>
        /// Chains the hype action that matches the amount before the increment. Example: at 2,
        /// Kkwak2Hype2 is chained and the amount becomes 3. At 0 nothing is chained, only the
        /// increment happens.
        /// </summary>
        void KkwakFinalChainHype(EnemyAIParameters aiParams)
        {
            int hypeAmount = aiParams.enemy.variables.ints.Get("HypeAmount",0);
            if(hypeAmount > 0)
            {
                string hypeName = kkwakFinalHypeChains[hypeAmount-1];
                ActionInterruption hypeChain = new ActionInterruption();
                hypeChain.performer = aiParams.interr.performer;
                hypeChain.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(hypeName);
                aiParams.interr.chainedActions.AddToBack(hypeChain);
            }
            KkwakFinalChangeHypeAmount(aiParams,1);
        }

        /// <summary>
        /// Adds delta and clamps to 0..4. Example: 1 - 4 = -3 is stored as 0.
        /// </summary>
        void KkwakFinalChangeHypeAmount(EnemyAIParameters aiParams, int delta)
        {
            int hypeAmount = aiParams.enemy.variables.ints.Get("HypeAmount",0);
            hypeAmount += delta;
            aiParams.enemy.variables.ints.Set("HypeAmount",Mathf.Clamp(hypeAmount,0,4));
        }

        /// <summary>
        /// Path prefix for the sampler tutorial conversations.
        /// </summary>
        const string KwakDrunkFolder = "Dialogue/Hoho/Blue Horn Tavern/Sampler Tutorial/";
        /// <summary>
        /// Tutorial index 1, 2 and 3 queue conversations 02, 03 and 05 and use KwakDrunk01, 02 and
        /// 04. From index 4 on, no conversation is queued and the default KwakDrunk01 is used.
        /// </summary>
        void KwakDrunkTurn(EnemyAIParameters aiParams)
        {
            InterruptionQueue queue = main.interruptionQueue;

            int tutorialIndex = aiParams.enemy.variables.ints.Get("tutorialIndex",1);
            string actionName = "[Action] KwakDrunk01";
            switch(tutorialIndex)
            {
                case 1:
                {
                    queue.QueueInterruption(new DialogueInterruption(KwakDrunkFolder+"Sampler Tutorial 02"));
                    actionName = "[Action] KwakDrunk01";
                    break;
                }

                case 2:
                {
                    queue.QueueInterruption(new DialogueInterruption(KwakDrunkFolder+"Sampler Tutorial 03"));
                    actionName = "[Action] KwakDrunk02";
                    break;
                }

                case 3:
                {
                    queue.QueueInterruption(new DialogueInterruption(KwakDrunkFolder+"Sampler Tutorial 05"));
                    actionName = "[Action] KwakDrunk04";
                    break;
                }
            }

            aiParams.enemy.variables.ints.Set("tutorialIndex", tutorialIndex+1);

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void ShrubborgerTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Shrubborger01";

            // Any opposing measure that is negative and whose modifier behaves as Empower triggers
            // a 50/50 pick of Shrubborger02 or 03; otherwise Shrubborger01.
            if(aiParams.interr.performer.selfStave.otherStave.GetMeasureEffects().Any(m => EnumAccessors.GetPolarity(m.effect) == EffectPolarity.Negative && EnumAccessors.GetModBehavior(m.modifier) == ModBehavior.Empower))
            {
                actionName = MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>{new Pair<float, string>(1f/2f,"[Action] Shrubborger02"),new Pair<float,string>(1f/2f,"[Action] Shrubborger03")});
            }
            else
            {
                actionName = "[Action] Shrubborger01";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void PedalheadTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Pedalhead01";
            // A positive own measure with an Empower modifier triggers an equal-weight pick among
            // Pedalhead02, 03 and 04; otherwise Pedalhead01.
            if(aiParams.interr.performer.selfStave.GetMeasureEffects().Any(m => EnumAccessors.GetPolarity(m.effect) == EffectPolarity.Positive && EnumAccessors.GetModBehavior(m.modifier) == ModBehavior.Empower))
            {
                actionName = MathHelper.SelectRandomWithWeights(new List<Pair<float, string>>{
                    new Pair<float, string>(1f, "[Action] Pedalhead02"),new Pair<float, string>(1f, "[Action] Pedalhead03"),new Pair<float,string>(1f,"[Action] Pedalhead04")
                });
            }
            else
            {
                actionName = "[Action] Pedalhead01";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Reuses the passed interruption with Pedalhead05 and queues it immediately.
        /// </summary>
        void PedalheadOnDeath(EnemyAIParameters aiParams)
        {
            aiParams.interr.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Pedalhead05");
            main.interruptionQueue.QueueImmediateInterruption(aiParams.interr);
        }

        /// <summary>
        /// With no positive own measure (an empty stave included) it picks Tingtung01. Otherwise
        /// Tingtung02 while its own bar is not positive, else Tingtung03.
        /// </summary>
        void TingtungTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Tingtung01";
            Stave selfStave = aiParams.interr.performer.selfStave;
            if(!selfStave.GetMeasureEffects().Any(m => EnumAccessors.GetPolarity(m.effect) == EffectPolarity.Positive))
            {
                actionName = "[Action] Tingtung01";
            }
            else if(EnumAccessors.GetPolarity(selfStave.GetBarEffect()) != EffectPolarity.Positive)
            {
                actionName = "[Action] Tingtung02";
            }
            else
            {
                actionName = "[Action] Tingtung03";
            }
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Answers any hit that is not itself a counter with a Tingtung04 volley, added as a
        /// post-interruption. The volley is marked isCounter, so a volley landing on another
        /// Tingtung does not trigger a further volley.
        /// </summary>
        void TingtungOnHit(EnemyAIParameters aiParams)
        {
            if(aiParams.interr.isCounter == false)
            {
                ActionInterruption volley = new ActionInterruption();
                volley.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Tingtung04");
                volley.performer = aiParams.enemy.WorldComb;
                volley.isCounter = true;
                aiParams.interr.postInterruptions.Add(volley);
            }
        }

        void PuppettootTurn(EnemyAIParameters aiParams)
        {
            // Puppettoot01 while above half health, Puppettoot02 from then on.
            string actionName = "[Action] Puppettoot01";
            if(aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f))
            {
                actionName = "[Action] Puppettoot01";
            }
            else
            {
                actionName = "[Action] Puppettoot02";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        const string LabFolder = "Combat/Lab/";
        /// <summary>
        /// At sequence 0 it picks Rats01 (1/4), Rats02 (1/2) or a sequence marker (1/4). The marker
        /// sets sequence 1 and falls into the fixed branch in the same turn: Rats01 now, Rats03
        /// next turn, then back to 0. Example: sequence 1 plays Rats01 and stores 2; sequence 2
        /// plays Rats03, and 3 exceeds the length of 2, so 0 is stored.
        /// </summary>
        void RatsTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            int seq = vars.ints.Get("sequence",0);
            string[] skillSequence = new string[2]{"[Action] Rats01","[Action] Rats03"};
            string actionName = "[Action] Rats01";
            if(seq <= 0)
            {
                actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{
                    new Pair<float, string>(1f/4f, "[Action] Rats01"),
                    new Pair<float, string>(1f/2f, "[Action] Rats02"),
                    new Pair<float, string>(1f/4f, "==SEQUENCE==")
                });

                if(actionName == "==SEQUENCE==")
                {
                    seq = 1;
                }
            }

            if(seq > 0)
            {
                actionName = skillSequence[seq-1];
                seq++;
                if(seq > skillSequence.Length)
                {
                    seq = 0;
                }
                vars.ints.Set("sequence",seq);
            }


            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void DacTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Dac01";
            // The action follows the Lua value Lab.DacBoot. Values 1 to 4 map to Dac01 to Dac04,
            // and any other value keeps Dac01.
            int dacState = DialogueLua.GetVariable("Lab.DacBoot").AsInt;
            switch(dacState)
            {
                case 1: actionName = "[Action] Dac01";break;
                case 2: actionName = "[Action] Dac02";break;
                case 3: actionName = "[Action] Dac03";break;
                case 4: actionName = "[Action] Dac04";break;
            }
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// These three flags are set by the death handlers and read by the other two members' turn
        /// methods. They live on this component rather than in per-enemy variables, so all three
        /// members see the same values.
        /// </summary>
        bool ronaDead = false;
        bool tristaDead = false;
        bool headbangDead = false;
        /// <summary>
        /// First turn plays RonaLock once. While above half health it picks Rona01 3/4 or Rona02
        /// 1/4, and from then on it uses RonaAction. When Trista and Headbang are both dead,
        /// RonaChain is chained onto the action.
        /// </summary>
        void RonaTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Rona01";
            if(!aiParams.enemy.variables.bools.Get("lockused",false))
            {
                actionName = "[Action] RonaLock";
                aiParams.enemy.variables.bools.Set("lockused",true);
            }
            else if(aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f))
            {
                actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{
                    new Pair<float, string>(3f/4f, "[Action] Rona01"),
                    new Pair<float, string>(1f/4f, "[Action] Rona02")
                });
            }
            else
            {
                actionName = RonaAction(aiParams,"[Action] Rona04");
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            if(tristaDead && headbangDead)
            {
                aiParams.interr.Chain(DialogueManager.MasterDatabase.GetItem("[Action] RonaChain"));
            }
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Four equal entries: Rona01, Rona02, Rona03 and a fourth that is nonPositiveAction, or
        /// Rona03 when its own bar is positive. A positive bar therefore raises Rona03's chance
        /// from 1/4 to 1/2.
        /// </summary>
        string RonaAction(EnemyAIParameters aiParams, string nonPositiveAction)
        {
            string actionName = (EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) != EffectPolarity.Positive ? nonPositiveAction : "[Action] Rona03");
            return MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                new Pair<float, string>(1f/4f, "[Action] Rona01"),
                new Pair<float,string>(1f/4f,"[Action] Rona02"),
                new Pair<float,string>(1f/4f,"[Action] Rona03"),
                new Pair<float, string>(1f/4f, actionName)
            });
        }

        void RonaOnDeath(EnemyAIParameters aiParams)
        {
            ronaDead = true;
        }

        /// <summary>
        /// Trista01 while above half health, then a 50/50 pick of Trista02 or 03. TristaChain is
        /// chained once Rona and Headbang are both dead.
        /// </summary>
        void TristaTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Trista01";
            if(aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f))
            {
                actionName = "[Action] Trista01";
            }
            else
            {
                actionName = MathHelper.SelectRandomWithWeights(new List<Pair<float, string>>{new Pair<float, string>(1f/2f, "[Action] Trista02"), new Pair<float, string>(1f/2f, "[Action] Trista03")});
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            if(ronaDead && headbangDead)
            {
                aiParams.interr.Chain(DialogueManager.MasterDatabase.GetItem("[Action] TristaChain"));
            }
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Sets the shared flag, then reuses the passed interruption with Trista04 and queues it
        /// immediately.
        /// </summary>
        void TristaOnDeath(EnemyAIParameters aiParams)
        {
            tristaDead = true;
            aiParams.interr.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Trista04");
            main.interruptionQueue.QueueImmediateInterruption(aiParams.interr);
        }

        /// <summary>
        /// Headbang04 once the other two are dead; otherwise a four-step cycle with Headbang01
        /// twice.
        /// </summary>
        void HeadbangTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Headbang01";
            if(tristaDead && ronaDead)
            {
                actionName = "[Action] Headbang04";
            }
            else
            {
                actionName = RepeatedSequence(aiParams.enemy.variables, "sequence", new List<string>{
                    "[Action] Headbang01","[Action] Headbang01","[Action] Headbang02","[Action] Headbang03"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void HeadbangOnDeath(EnemyAIParameters aiParams)
        {
            headbangDead = true;
        }

        /// <summary>
        /// Shared by all four bandmate routines. Each normal bandmate turn increments it, and the
        /// call that finds it at 4 or more resets it and plays a band action. Example: four
        /// bandmate turns in any order play their own skills, and the fifth plays the band action.
        /// </summary>
        int WIPTurns = 0;
        /// <summary>
        /// Starts at 4 and is decremented by each bandmate death. The full-band action is only
        /// chosen while no bandmate has died.
        /// </summary>
        int WIPBandmates = 4;
        /// <summary>
        /// Fixed eleven-step cycle under "sequence".
        /// </summary>
        void WIPTurn(EnemyAIParameters aiParams)
        {
            string actionName = RepeatedSequence(aiParams.enemy.variables, "sequence",
                new List<string>{
                    "[Action] WIP02","[Action] WIP03","[Action] WIP04","[Action] WIP05","[Action] WIP06",
                    "[Action] WIP03","[Action] WIP02","[Action] WIP01","[Action] WIP04","[Action] WIP05",
                    "[Action] WIP06"
                });

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// On death, turns off the victory check, ends any active player performance and queues the
        /// fake-death dialogue. WIPBandmateOnInit turns the victory check back on.
        /// </summary>
        void WIPOnDeath(EnemyAIParameters aiParams)
        {
            main.EnableVictoryCheck(false);
            if(main.perfs.IsPlayerPerformanceActive())
            {
                main.interruptionQueue.QueueInterruption(new PerformanceEndInterruption());
            }
            main.interruptionQueue.QueueInterruption(new DialogueInterruption("Combat/Lab/WIP Fake Death"));
        }

        /// <summary>
        /// Shared picker for the four bandmates. It returns the given solo action or, on every
        /// fifth shared turn, a band action (see WIPTurns).
        /// </summary>
        string WIPBandmateTurn(string nonPerfAction)
        {
            string actionName;
            if(WIPTurns >= 4)
            {
                WIPTurns = 0;
                if(WIPBandmates >= 4)
                {
                    actionName = "[Action] WIP_Band01";
                }
                else
                {
                    actionName = "[Action] WIP_Band02";
                }
            }
            else
            {
                actionName = nonPerfAction;
                ++WIPTurns;
            }
            return actionName;
        }

        void WIP_LenTurn(EnemyAIParameters aiParams)
        {
            string actionName = WIPBandmateTurn("[Action] WIP_Len01");
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void WIP_SimrTurn(EnemyAIParameters aiParams)
        {
            string actionName = WIPBandmateTurn("[Action] WIP_Simr01");
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void WIP_BovTurn(EnemyAIParameters aiParams)
        {
            string actionName = WIPBandmateTurn("[Action] WIP_Bov01");
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void WIP_BrenTurn(EnemyAIParameters aiParams)
        {
            string actionName = WIPBandmateTurn("[Action] WIP_Bren01");
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void WIPBandmateOnInit(EnemyAIParameters aiParams)
        {
            // Turns the victory check back on through CommonObjects.GetCombatMain when a bandmate
            // enters the fight.
            CommonObjects.GetCombatMain().EnableVictoryCheck(true);
        }

        void WIPBandmateOnDeath(EnemyAIParameters aiParams)
        {
            --WIPBandmates;
        }

        /// <summary>
        /// Checks in order: no positive own measure gives Skill01; three or more positive opposing
        /// measures give Skill02; an opposing bar that is not negative gives Skill03; otherwise
        /// Skill04.
        /// </summary>
        void GhoulstumpTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Ghoulstump-Skill01";

            Stave selfStave = aiParams.interr.performer.selfStave;

            if(!selfStave.GetMeasureEffects().Any(slot => EnumAccessors.GetPolarity(slot.effect) == EffectPolarity.Positive))
            {
                actionName = "[Action] Ghoulstump-Skill01";
            }
            else if(selfStave.otherStave.GetMeasureEffects().Count(slot => EnumAccessors.GetPolarity(slot.effect) == EffectPolarity.Positive) >= 3)
            {
                actionName = "[Action] Ghoulstump-Skill02";
            }
            else if(EnumAccessors.GetPolarity(selfStave.otherStave.GetBarEffect()) != EffectPolarity.Negative)
            {
                actionName = "[Action] Ghoulstump-Skill03";
            }
            else
            {
                actionName = "[Action] Ghoulstump-Skill04";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void BoohissTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Boohiss-Skill01";
            AIVariables vars = aiParams.enemy.variables;
            // "path" 0 means no route chosen yet. Range(1,3) on ints gives 1 or 2.
            int path = vars.ints.Get("path",0);

            if(path == 0)
            {
                path = UnityEngine.Random.Range(1,3);
                vars.ints.Set("path",path);
            }

            bool resetPath = false;
            if(path == 1)
            {
                // Path 1 is a four-step cycle whose last entry is weighted 32/32/4/32 among
                // Skill01, Skill02, Skill03 and its failing version. When the stored index wraps
                // back to 0 the cycle is complete, and a new path is rolled.
                actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                    "[Action] Boohiss-Skill01","[Action] Boohiss-Skill02",MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(1f/2f, "[Action] Boohiss-Skill01"),
                        new Pair<float, string>(1f/2f, "[Action] Boohiss-Skill02")
                    }),
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(32f/100f, "[Action] Boohiss-Skill01"),
                        new Pair<float, string>(32f/100f, "[Action] Boohiss-Skill02"),
                        new Pair<float, string>(4f/100f, "[Action] Boohiss-Skill03"),
                        new Pair<float, string>(32f/100f, "[Action] Boohiss-Skill03-Fail")
                    })
                });
                resetPath = vars.ints.Get("sequence",0) == 0;
            }
            else if(path == 2)
            {
                // Path 2 is two steps: Skill02, then Skill03 or its failing version. At or below
                // half health the success weight is 2/10 instead of 8/10. Example: Skill02 stores
                // 1; the next turn picks the Skill03 outcome, stores 0 and rerolls the path.
                actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                    "[Action] Boohiss-Skill02",
                    !aiParams.interr.performer.CombatantRef.AbovePercentHealth(1f/2f) ? 
                     MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                            new Pair<float, string>(2f/10f, "[Action] Boohiss-Skill03"),
                            new Pair<float, string>(8f/10f, "[Action] Boohiss-Skill03-Fail")
                        }):
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                            new Pair<float, string>(8f/10f, "[Action] Boohiss-Skill03"),
                            new Pair<float, string>(2f/10f, "[Action] Boohiss-Skill03-Fail")
                        })
                });
                resetPath = vars.ints.Get("sequence",0) == 0;
            }

            if(resetPath)
            {
                path = UnityEngine.Random.Range(1,3);
                vars.ints.Set("path",path);
                vars.ints.Set("sequence",0);
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Four-step cycle. Step 3 plays Skill03 unless its own bar is positive, and then prepares
        /// the quake (Skill05) or, if already prepared, unleashes it (Skill04). Step 4 follows a
        /// quake with Skill06; otherwise it picks by health against the 1/4 line.
        /// </summary>
        void ShrubbansheeTurn(EnemyAIParameters aiParams)
        {
            Combatant selfComb = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;

            string actionName = "[Action] Shrubbanshee-Skill01";
            actionName = this.RepeatedSequence(
                vars,"sequence",new List<string>{
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{
                        new Pair<float, string>(1f/2f, "[Action] Shrubbanshee-Skill01"),
                        new Pair<float, string>(1f/2f, "[Action] Shrubbanshee-Skill02")
                    }),
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{
                        new Pair<float, string>(1f/2f, "[Action] Shrubbanshee-Skill01"),
                        new Pair<float, string>(1f/2f, "[Action] Shrubbanshee-Skill02")
                    }),
                    EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) != EffectPolarity.Positive ? "[Action] Shrubbanshee-Skill03" : (!vars.bools.Get("PreparedQuake",false) ? "[Action] Shrubbanshee-Skill05" : "[Action] Shrubbanshee-Skill04"),
                    vars.bools.Get("UsedQuake",false) ? "[Action] Shrubbanshee-Skill06" : (selfComb.AbovePercentHealth(1f/4f) ? "[Action] Shrubbanshee-Skill01" : "[Action] Shrubbanshee-Skill05")
                }
            );

            // All four list entries are built every turn, so the flags are only updated here, from
            // the action actually returned. Setting them inside the list would change them on
            // turns that do not use that entry.
            switch(actionName)
            {
                case "[Action] Shrubbanshee-Skill04":
                    vars.bools.Set("PreparedQuake",false);
                    vars.bools.Set("UsedQuake",true);
                    break;

                case "[Action] Shrubbanshee-Skill05":
                    vars.bools.Set("PreparedQuake",true);
                    break;

                case "[Action] Shrubbanshee-Skill06":
                    vars.bools.Set("UsedQuake",false);
                    break;
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void CuttlebuddyTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Cuttlenerf (Pet)";

            EffectPolarity barPolarity = EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect());

            if(barPolarity != EffectPolarity.Negative)
            {
                actionName = "[Action] Cuttlenerf (Pet)";
            }
            else
            {
                actionName = "[Action] Cuttlestrike (Pet)";
            }

            // The name goes through special.AppendBoosted before lookup, so the database item used
            // may differ from the base name chosen above.
            actionName = aiParams.interr.main.special.AppendBoosted(actionName);

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Cooldown shared by every Weaver routine on this component. It is set to 3 after Widney
        /// Rebuke and counted down once per non-Rebuke turn.
        /// </summary>
        int weaverCooldown = 0;
        /// <summary>
        /// With no cooldown, weights 1:2:2 pick Rebuke, Web or Venom. A Rebuke blocks itself for
        /// the next three turns, which pick 50/50 between Web and Venom. Example: Rebuke sets 3,
        /// three turns bring it to 0, and Rebuke can appear again on the fourth.
        /// </summary>
        void WeaverTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Eggie Web";

            if(weaverCooldown <= 0)
            {
                List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(1f,"[Action] Widney Rebuke"),new Pair<float, string>(2f,"[Action] Eggie Web"),new Pair<float, string>(2f,"[Action] Eggie Venom")
                };
                actionName = MathHelper.SelectRandomWithWeights(weightedActions);
                if(actionName == "[Action] Widney Rebuke")
                {
                    weaverCooldown = 3;
                }
            }
            else
            {
                List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f,"[Action] Eggie Web"),new Pair<float, string>(1f/2f,"[Action] Eggie Venom")
                };
                actionName = MathHelper.SelectRandomWithWeights(weightedActions);
                --weaverCooldown;
            }

            actionName = aiParams.interr.main.special.AppendBoosted(actionName);

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void BirdTurn(EnemyAIParameters aiParams)
        {
            List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                new Pair<float, string>(1f/2f,"[Action] BEAM"),new Pair<float, string>(1f/2f,"[Action] MEAB")
            };
            string actionName = MathHelper.SelectRandomWithWeights(weightedActions);

            // The chosen name is passed through AppendBoosted, as for the other pet-style
            // routines.
            actionName = aiParams.interr.main.special.AppendBoosted(actionName);

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void FishTurn(EnemyAIParameters aiParams)
        {
            List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                new Pair<float, string>(1f/2f,"[Action] Babby Heal Active"),new Pair<float, string>(1f/2f,"[Action] Babby Heal Band")
            };
            string actionName = "[Action] Babby Heal Active";
            // The first character in main.chars whose combatant is dead is revived and set as the
            // single target. Only when no character is dead does it roll 50/50 between the two
            // heals.
            CombatCharacter deadChar = aiParams.interr.main.chars.Find(ch => ch.WorldComb.CombatantRef.IsDead());
            if(deadChar != null)
            {
                actionName = "[Action] Babby Revive";
                aiParams.interr.singleTarget = deadChar.WorldComb;
            }
            else
            {
                actionName = MathHelper.SelectRandomWithWeights(weightedActions);
            }

            actionName = aiParams.interr.main.special.AppendBoosted(actionName);

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void EventSecurityTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] EventSecurity-Skill01";

            AIVariables vars = aiParams.enemy.variables;
            int seq = vars.ints.Get("sequence",0);

            // "sequence" 0 means first turn, 1 means ready for the one-time Skill03, and 2 means
            // Skill03 was used. Skill03 needs this enemy to have minions and at most two enemies
            // in targeting. Once used, sequence stays 2 and later turns take the random branch.
            if(seq == 1 && aiParams.enemy.MinionCount() > 0 && main.targeting.GetEnemies().Count <= 2)
            {
                actionName = "[Action] EventSecurity-Skill03";
                seq = 2;
            }
            else
            {
                string n2 = "[Action] EventSecurity-Skill02";
                // Any positive own measure makes n2 Skill01, so both 50/50 entries become Skill01.
                if(aiParams.interr.performer.selfStave.GetMeasureEffects().Any(m => EnumAccessors.GetPolarity(m.effect) == EffectPolarity.Positive))
                {
                    n2 = "[Action] EventSecurity-Skill01";
                }

                List<Pair<float, string>> pl = new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f, "[Action] EventSecurity-Skill01"),
                    new Pair<float, string>(1f/2f, n2)
                };
                actionName = MathHelper.SelectRandomWithWeights(pl);
                
                if(seq == 0)
                {
                    ++seq;
                }
            }

            vars.ints.Set("sequence", seq);
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Untransformed: Skill01 1/4 or Skill02 3/4, and Skill02 transforms it. Transformed with
        /// RunicPower: 50/50 between Skill05 and Skill06. Transformed without it: Skill04.
        /// </summary>
        void DuncubusTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            string actionName = "[Action] Duncubus-Skill01";

            if(!vars.bools.Get("transformed",false))
            {
                List<Pair<float, string>> pl = new List<Pair<float, string>>{
                    new Pair<float, string>(1f/4f, "[Action] Duncubus-Skill01"),
                    new Pair<float, string>(3f/4f, "[Action] Duncubus-Skill02")
                };
                actionName = MathHelper.SelectRandomWithWeights(pl);
                
                if(actionName == "[Action] Duncubus-Skill02")
                {
                    vars.bools.Set("transformed",true);
                }
            }
            else if(vars.bools.Get("RunicPower",false))
            {
                List<Pair<float, string>> pl = new List<Pair<float, string>>{
                    new Pair<float, string>(1f/2f, "[Action] Duncubus-Skill05"),
                    new Pair<float, string>(1f/2f, "[Action] Duncubus-Skill06")
                };
                actionName = MathHelper.SelectRandomWithWeights(pl);
            }
            else
            {
                actionName = "[Action] Duncubus-Skill04";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// When transformed and not yet empowered, each hit has a 50% chance, since Range(0,2) on
        /// ints gives 0 or 1. On success it sets RunicPower and adds Skill03 after the hit. Nothing
        /// in this class clears RunicPower, so this happens at most once.
        /// </summary>
        void DuncubusOnHit(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            if(vars.bools.Get("transformed",false) && !vars.bools.Get("RunicPower",false))
            {
                if(UnityEngine.Random.Range(0,2) == 0)
                {
                    vars.bools.Set("RunicPower",true);
                    ActionInterruption runePowerAction = new ActionInterruption();
                    runePowerAction.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Duncubus-Skill03");
                    runePowerAction.performer = aiParams.enemy.WorldComb;
                    aiParams.interr.postInterruptions.Add(runePowerAction);
                }
            }
        }

        void OrbominaTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Orbomina-Skill01";
            AIVariables vars = aiParams.enemy.variables;
            // The transformed flag is set by OrbominaOnHit. After that, Skill03 is used once when
            // at most one enemy remains in targeting, and Skill04 every other time.
            if(!vars.bools.Get("transformed",false))
            {
                actionName = "[Action] Orbomina-Skill01";
            }
            else if(!vars.bools.Get("Gurgled", false) && main.targeting.GetEnemies().Count <= 1)
            {
                vars.bools.Set("Gurgled",true);
                actionName = "[Action] Orbomina-Skill03";
            }
            else
            {
                actionName = "[Action] Orbomina-Skill04";
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// The first hit transforms it: the flag is set and Skill02 runs after the hit.
        /// </summary>
        void OrbominaOnHit(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            if(!vars.bools.Get("transformed",false))
            {
                vars.bools.Set("transformed",true);
                ActionInterruption transformChainedInterruption = new ActionInterruption();
                transformChainedInterruption.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Orbomina-Skill02");
                transformChainedInterruption.performer = aiParams.enemy.WorldComb;
                aiParams.interr.postInterruptions.Add(transformChainedInterruption);
            }
        }

        void FiendshipTurn(EnemyAIParameters aiParams)
        {
            // One 50/50 pick per call fills all three slots. The third slot becomes Skill02 when
            // health is not above 1/3.
            string specificAction = MathHelper.SelectRandomWithWeights(new List<Pair<float, string>>{new Pair<float,string>(1f/2f, "[Action] Fiendship-Skill01"),new Pair<float,string>(1f/2f, "[Action] Fiendship-Skill03")});
            string actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                specificAction,specificAction,aiParams.enemy.CombatantRef.AbovePercentHealth(1f/3f) ? specificAction : "[Action] Fiendship-Skill02"
            });

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        const string PokalypsFolder = "Combat/Pokalyps/";
        /// <summary>
        /// Order matters for phase-1 swaps, which step to (member+1) % 4: Malnora, Pesto, Deadbone,
        /// Klopp and back to Malnora. The int values are also stored under "active".
        /// </summary>
        enum PokalypsBandMembers
        {
            Malnora,Pesto,Deadbone,Klopp
        }
        void PokalypsTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Malnora-Skill01";

            AIVariables vars = aiParams.enemy.variables;

            PokalypsBandMembers member = (PokalypsBandMembers)vars.ints.Get("active",0);
            // Phase 1 above 2/3 health, phase 2 above 1/3, phase 3 below that. The first phase-3
            // turn plays the Apokalyps performance and returns before any member acts.
            int phase = (aiParams.enemy.CombatantRef.AbovePercentHealth(2f/3f)) ? 1 : (aiParams.enemy.CombatantRef.AbovePercentHealth(1f/3f) ? 2 : 3);
            if(phase == 3 && !vars.bools.Get("performanceused",false))
            {
                vars.bools.Set("performanceused",true);
                Item item = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Performance Action] Apokalyps");
                aiParams.interr.action = item;
                return;
            }

            switch(member)
            {
                case PokalypsBandMembers.Malnora:
                    actionName = MalnoraTurn(aiParams,phase);
                    break;
                case PokalypsBandMembers.Pesto:
                    actionName = PestoTurn(aiParams,phase);
                    break;
                case PokalypsBandMembers.Deadbone:
                    actionName = DeadboneTurn(aiParams,phase);
                    break;
                case PokalypsBandMembers.Klopp:
                    actionName = KloppTurn(aiParams,phase);
                    break;
            }

            // Each member's cycle ends in "swap". Phase 1 rotates in enum order. Later phases
            // choose by rule, and each rule has a fallback member when the chosen one is already
            // active.
            if(actionName == "swap")
            {
                PokalypsBandMembers newMember = PokalypsBandMembers.Deadbone;
                if(phase == 1)
                {
                    newMember = (PokalypsBandMembers)(((int)member+1)%Enum.GetNames(typeof(PokalypsBandMembers)).Length);
                }
                else
                {
                    // Every fourth phase-2/3 swap (swapcount 0, 4, 8, …) goes to Klopp, or to
                    // Malnora if Klopp is active. Otherwise, all opposing measures positive pick
                    // Pesto, and all own measures negative pick Malnora. Otherwise Deadbone, or
                    // Pesto if Deadbone is active. All() on an empty list counts as true.
                    int swapCount = vars.ints.Get("swapcount",0);
                    if(swapCount%4 == 0)
                    {
                        newMember = PokalypsBandMembers.Klopp;
                        if(member == PokalypsBandMembers.Klopp) newMember = PokalypsBandMembers.Malnora;
                    }
                    else if(aiParams.interr.performer.selfStave.otherStave.GetMeasureEffects().All(slot => EnumAccessors.GetPolarity(slot.effect) == EffectPolarity.Positive))
                    {
                        newMember = PokalypsBandMembers.Pesto;
                        if(member == PokalypsBandMembers.Pesto) newMember = PokalypsBandMembers.Deadbone;
                    }
                    else if(aiParams.interr.performer.selfStave.GetMeasureEffects().All(slot => EnumAccessors.GetPolarity(slot.effect) == EffectPolarity.Negative))
                    {
                        newMember = PokalypsBandMembers.Malnora;
                        if(member == PokalypsBandMembers.Malnora) newMember = PokalypsBandMembers.Deadbone;
                    }
                    else
                    {
                        newMember = PokalypsBandMembers.Deadbone;
                        if(member == PokalypsBandMembers.Deadbone) newMember = PokalypsBandMembers.Pesto;
                    }
                    vars.ints.Set("swapcount", swapCount+1);
                }
                
                PokalypsSwap(aiParams,newMember);
                return;
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Phase 1 cycles two skills and a swap; later phases add Skill03 before the swap.
        /// </summary>
        string MalnoraTurn(EnemyAIParameters aiParams,int phase)
        {
            string actionName = "[Action] Malnora-Skill01";
            if(phase == 1)
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Malnora-Skill01","[Action] Malnora-Skill02","swap"
                    }
                );
            }
            else
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Malnora-Skill01","[Action] Malnora-Skill02","[Action] Malnora-Skill03","swap"
                    }
                );
            }
            return actionName;
        }

        string PestoTurn(EnemyAIParameters aiParams,int phase)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Pesto-Skill01";
            if(phase == 1)
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Pesto-Skill01","[Action] Pesto-Skill02","swap"
                    }
                );
            }
            else
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Pesto-Skill01","[Action] Pesto-Skill01","sicklylick","swap"
                    }
                );
            }
            // "sicklylick" is a placeholder entry that alternates between Skill02 and Skill03 on
            // each occurrence, starting with Skill02.
            if(actionName == "sicklylick")
            {
                if(vars.bools.Get("sicklylick",false))
                {
                    actionName = "[Action] Pesto-Skill03";
                    vars.bools.Set("sicklylick",false);
                }
                else
                {
                    actionName = "[Action] Pesto-Skill02";
                    vars.bools.Set("sicklylick",true);
                }
            }

            return actionName;
        }

        string DeadboneTurn(EnemyAIParameters aiParams,int phase)
        {
            string actionName = "[Action] Deadbone-Skill01";
            if(phase == 1)
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Deadbone-Skill01","[Action] Deadbone-Skill02","swap"
                    }
                );
            }
            else
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "[Action] Deadbone-Skill01","[Action] Deadbone-Skill02","[Action] Deadbone-Skill03","swap"
                    }
                );
            }
            return actionName;
        }

        string KloppTurn(EnemyAIParameters aiParams,int phase)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Klopp-Skill01";
            if(phase == 1)
            {
                // The first slot is a 50/50 placeholder resolved below, which records whether
                // Skill02 came up. The second slot reads that record: on the next turn it plays
                // Skill01 after a Skill02, otherwise Skill03.
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "klopp50/50",vars.bools.Get("klopplast02",false) ? "[Action] Klopp-Skill01" : "[Action] Klopp-Skill03","swap"
                    }
                );
            }
            else
            {
                actionName = this.RepeatedSequence(
                    aiParams.enemy.variables,"sequence",
                    new List<string>{
                        "klopp50/50",vars.bools.Get("klopplast02",false) ? "[Action] Klopp-Skill01" : "[Action] Klopp-Skill03","[Action] Klopp-Skill04","swap"
                    }
                );
            }
            if(actionName == "klopp50/50")
            {
                List<Pair<float, string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float,string>(1f/2f,"[Action] Klopp-Skill01"),new Pair<float,string>(1f/2f,"[Action] Klopp-Skill02")
                };
                actionName = MathHelper.SelectRandomWithWeights(weightedActions);

                vars.bools.Set("klopplast02",actionName == "[Action] Klopp-Skill02");
            }
            return actionName;
        }

        /// <summary>
        /// Queues the swap immediately and resets "sequence" and "active" before calling
        /// PokalypsTurn again. The new member therefore starts its cycle at a real action, and the
        /// recursion stops after one level.
        /// </summary>
        void PokalypsSwap(EnemyAIParameters aiParams, PokalypsBandMembers member)
        {
            AIVariables vars = aiParams.enemy.variables;
            EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,(int)member);
            main.interruptionQueue.QueueImmediateInterruption(swap);
            vars.ints.Set("sequence",0);
            vars.ints.Set("active",(int)member);
            this.PokalypsTurn(aiParams);
        }

        /// <summary>
        /// "state" is both the form index used by RepeatedSequence and the mode switch; 0 means the
        /// Savant form. In Savant form, an active enemy performance is ended after Skill01.
        /// Otherwise perfused alternates Skill02 and the Savants Opus performance; its default of
        /// true makes the first Savant turn Skill02.
        /// </summary>
        void PokChampTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            string actionName = "[Action] PokSavant-Skill01";
            
            if(vars.ints.Get("state",0) == 0)
            {
                if(main.perfs.IsEnemyPerformanceActive())
                {
                    actionName = "[Action] PokSavant-Skill01";
                    aiParams.interr.postInterruptions.Add(new PerformanceEndInterruption());
                }
                else if(!vars.bools.Get("perfused",true))
                {
                    vars.bools.Set("perfused",true);
                    actionName = "[Performance Action] Savants Opus";
                }
                else
                {
                    vars.bools.Set("perfused",false);
                    actionName = "[Action] PokSavant-Skill02";
                }
            }
            else
            {
                // Other forms run a three-step cycle of that form's skills, named from the stored
                // form string.
                actionName = this.RepeatedSequence(
                    vars,
                    "sequence",
                    new List<string>{
                        "[Action] Pok"+vars.strings.Get("form","Headbanger")+"-Skill01",
                        "[Action] Pok"+vars.strings.Get("form","Headbanger")+"-Skill02",
                        "[Action] Pok"+vars.strings.Get("form","Headbanger")+"-Skill03"
                    }
                );
            }

            // When "sequence" is 0 after the pick, the form advances. The Savant branch never
            // moves "sequence", so Savant lasts one turn. Other forms change after their third
            // skill wraps the cycle back to 0. The form order is three random picks from three
            // groups, then Savant, and the matching shift action is chained.
            if(vars.ints.Get("sequence",0) == 0)
            {
                string form = this.RepeatedSequence(
                    vars,
                    "state",new List<string>{
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{new Pair<float, string>(1f/3f, "Well-toned"),new Pair<float, string>(1f/3f, "Headbanger"),new Pair<float, string>(1f/3f, "Goth")}),
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{new Pair<float, string>(1f/3f, "Distorter"),new Pair<float, string>(1f/3f, "Avantgarde"),new Pair<float, string>(1f/3f, "Show-off")}),
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{new Pair<float, string>(1f/3f, "Tuner"),new Pair<float, string>(1f/3f, "Busker"),new Pair<float, string>(1f/3f, "Sampler")}),
                        "Savant"
                    }
                );
                vars.strings.Set("form",form);

                string shiftingName = "[Action] Pok"+form+"-Shift";
                Item shifting = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(shiftingName);
                aiParams.interr.Chain(shifting);
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void TwinklesparkTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Starcharge";
            // Under the Stars alignment it cycles the star list, otherwise the moon list. Both use
            // "sequence" and have four entries, so switching alignments keeps the same position.
            if(CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Stars)
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Starcharge","[Action] Starburst","[Action] Starblitz",
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(1f/2f, "[Action] Horrorscope"),
                        new Pair<float, string>(1f/2f, "[Action] Starblitz")
                    })
                });
            }
            else
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Darklight","[Action] Horrorscope",
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(1f/2f, "[Action] Moonblitz"),
                        new Pair<float, string>(1f/2f, "[Action] Horrorscope")
                    }),
                    "[Action] Lunar Mending"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// "state" runs through the opener (0), the summon (1) and the three-step cycle (2). It is
        /// shared by both alignments, so a change in alignment keeps the stage. Star Kiss needs
        /// health at or below 1/4, Lunar Kiss at or below 1/2.
        /// </summary>
        void HarpleenTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Cosm";
            if(CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Stars)
            {
                switch(vars.ints.Get("state",0))
                {
                    case 0:
                        actionName = "[Action] Cosm";
                        vars.ints.Set("state",1);
                        break;

                    case 1:
                        actionName = "[Action] Summon Minion: Starcloud";
                        vars.ints.Set("state",2);
                        break;

                    case 2:
                        actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                            aiParams.enemy.CombatantRef.AbovePercentHealth(1f/4f) ? "[Action] Cosm" : "[Action] Star Kiss",
                            MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                                new Pair<float, string>(3f/4f, "[Action] Cosm"),
                                new Pair<float, string>(1f/4f, "[Action] Cosmic")
                            }),
                            "[Action] Harpleen Rest"
                        });
                        break;
                }
            }
            else
            {
                switch(vars.ints.Get("state",0))
                {
                    case 0:
                        actionName = "[Action] Kosm";
                        vars.ints.Set("state",1);
                        break;

                    case 1:
                        actionName = "[Action] Summon Minion: Mooncloud";
                        vars.ints.Set("state",2);
                        break;

                    case 2:
                        actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                            aiParams.enemy.CombatantRef.AbovePercentHealth(1f/2f) ? "[Action] Kosm" : "[Action] Lunar Kiss",
                            MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                                new Pair<float, string>(3f/4f, "[Action] Kosm"),
                                new Pair<float, string>(1f/4f, "[Action] Kosmic")
                            }),
                            "[Action] Harpleen Rest"
                        });
                        break;
                }
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void StarcloudTurn(EnemyAIParameters aiParams)
        {
            // Alternates Cosm and Sola.
            string actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{"[Action] Cosm","[Action] Sola"});
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void MooncloudTurn(EnemyAIParameters aiParams)
        {
            // Alternates Luna and Kosm.
            string actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{"[Action] Luna","[Action] Kosm"});
            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Eight-step build-up cycles whose step count matches under Stars and otherwise, so a
        /// change in alignment continues at the same step with the other list.
        /// </summary>
        void FlaunthaunterTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Astral Scream";
            if(CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Stars)
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Astral Scream","[Action] Absorb Light",
                    "[Action] Astral Scream Amp","[Action] Absorb Light",
                    "[Action] Astral Scream 2x Amp","[Action] Absorb Light",
                    "[Action] Astral Scream 3x Amp","[Action] Dim"
                });
            }
            else
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Moon Tone","[Action] Absorb Light",
                    "[Action] Moon Tone Amp","[Action] Absorb Light",
                    "[Action] Moon Tone 2x Amp","[Action] Absorb Light",
                    "[Action] Moon Tone 3x Amp","[Action] Dim"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Inspector-set chance passed to MathHelper.RNGRoll for the Starstruck counter.
        /// </summary>
        [SerializeField] float ravestoneCounterChance;
        /// <summary>
        /// Only under the Stars alignment, and only on a successful roll, it counters a hit with
        /// Starstruck after the hit.
        /// </summary>
        void RavestoneOnHit(EnemyAIParameters aiParams)
        {
            if(CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Stars && MathHelper.RNGRoll(ravestoneCounterChance))
            {
                ActionInterruption counter = new ActionInterruption();
                counter.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Starstruck");
                counter.performer = aiParams.enemy.WorldComb;
                aiParams.interr.postInterruptions.Add(counter);
            }
        }

        /// <summary>
        /// Stars uses a two-step list, otherwise a three-step list, both under "sequence". Example:
        /// leaving the moon list with 2 stored makes the star list read 2 % 2 = 0.
        /// </summary>
        void RavestoneTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Glowstix";
            if(CommonObjects.GetFieldMain().celestial.GetState() == Field.CelestialAlignment.State.Stars)
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Glowstix",
                    EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) == EffectPolarity.Positive ? "[Action] Trance" : "[Action] Starskin"
                });
            }
            else
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Afterglow",
                    EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect()) == EffectPolarity.Negative ? "[Action] Lunatone" : "[Action] Full Moon",
                    aiParams.enemy.CombatantRef.AbovePercentHealth(1f/4f) ? "[Action] Lunatone" : "[Action] Moonglare"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Indexes passed to GetMinion for Glamourella's two sprites.
        /// </summary>
        enum GlamourellaMinions
        {
            MOON = 0,
            STAR = 1,
        }

        /// <summary>
        /// Inspector-set chance per thunder roll; a failed roll becomes Failed Thunderstrike.
        /// </summary>
        [SerializeField] float glamourellaThunderChance;
        /// <summary>
        /// Sprite deaths this fight, reset by GlamourellaInit and raised by GlamSpriteOnDeath. At 2
        /// or more, the Lightning alignment switches to the long attack cycle.
        /// </summary>
        int glamSpritesDefeated = 0;
        /// <summary>
        /// Scratch buffer reused by both thunder helpers; the storm fills three slots and the
        /// strike fills two.
        /// </summary>
        Item[] glamThunderRolls = new Item[3];
        /// <summary>
        /// Rolls three times. The first result becomes the action and the other two are chained in
        /// order.
        /// </summary>
        void GlamourellaChainSevereThunderstorm(ActionInterruption interr)
        {
            for(int i = 0; i < 3; i++)
            {
                if(MathHelper.RNGRoll(glamourellaThunderChance))
                {
                    glamThunderRolls[i] = DialogueManager.MasterDatabase.GetItem("[Action] Heavy Thunder All");
                }
                else
                {
                    glamThunderRolls[i] = DialogueManager.MasterDatabase.GetItem("[Action] Failed Thunderstrike");
                }
            }
            interr.action = glamThunderRolls[0];
            interr.Chain(glamThunderRolls[1]);
            interr.Chain(glamThunderRolls[2]);
        }

        /// <summary>
        /// Rolls twice: the first result becomes the action and the second is chained.
        /// </summary>
        void GlamourellaChainThunderstrike(ActionInterruption interr)
        {
            for(int i = 0; i < 2; i++)
            {
                if(MathHelper.RNGRoll(glamourellaThunderChance))
                {
                    glamThunderRolls[i] = DialogueManager.MasterDatabase.GetItem("[Action] Medium Thunder Single");
                }
                else
                {
                    glamThunderRolls[i] = DialogueManager.MasterDatabase.GetItem("[Action] Failed Thunderstrike");
                }
            }
            interr.action = glamThunderRolls[0];
            interr.Chain(glamThunderRolls[1]);
        }

        /// <summary>
        /// Sets the sprite count to zero and puts the field into the Lightning alignment when the
        /// fight starts.
        /// </summary>
        void GlamourellaInit(EnemyAIParameters aiParams)
        {
            glamSpritesDefeated = 0;
            CommonObjects.GetFieldMain().celestial.SetState(Field.CelestialAlignment.State.Lightning);
        }

        /// <summary>
        /// Lightning alignment: while fewer than two sprites are down, alternates a storm with
        /// summoning a sprite, which queues a change to Moon or Stars. Otherwise a six-step cycle.
        /// Under Stars or Moon: a five-step cycle ending in a sprite sacrifice. Lightning turns
        /// reset "sequence" and "cyclecount", so each sprite alignment starts fresh.
        /// </summary>
        void GlamourellaTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            Field.CelestialAlignment.State celestialState = CommonObjects.GetFieldMain().celestial.GetState();
            int seq = vars.ints.Get("seq<3",0);
            int cycleCount = vars.ints.Get("cyclecount",0);
            string actionName = "[Action] Thundershock";

            if(celestialState == Field.CelestialAlignment.State.Lightning)
            {
                vars.ints.Set("sequence",0);
                vars.ints.Set("cyclecount",0);
                if(glamSpritesDefeated < 2)
                {
                    // "seq<3" toggles 0 and 1. Case 1 also writes 0 and clears "seq>=3", so the
                    // long cycle starts from its first entry.
                    vars.ints.Set("seq<3",(seq+1)%2);
                    switch(seq)
                    {
                        case 0:
                            GlamourellaChainSevereThunderstorm(aiParams.interr);
                            return;

                        case 1:
                            vars.ints.Set("seq<3",0);
                            vars.ints.Set("seq>=3",0);
                            if(MathHelper.RNGRoll(1f/2f))
                            {
                                actionName = "[Action] Summon Moon Sprite";
                                main.interruptionQueue.QueueInterruption(new CelestialInterruption(Field.CelestialAlignment.State.Moon));
                            }
                            else
                            {
                                actionName = "[Action] Summon Star Sprite";
                                main.interruptionQueue.QueueInterruption(new CelestialInterruption(Field.CelestialAlignment.State.Stars));
                            }
                            break;
                    }
                }
                else
                {
                    // "Severe Thunderstorm" here is a placeholder without the database prefix; the
                    // check below turns it into the three-roll chain.
                    actionName = this.RepeatedSequence(vars,"seq>=3",new List<string>{
                        "[Action] Thundershock","Severe Thunderstorm","[Action] Glam Charge Up","[Action] Glam Charge Up","[Action] Apocalightning","[Action] Glam Rest"
                    });
                }
            }
            else if(celestialState == Field.CelestialAlignment.State.Stars)
            {
                actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                    "Thunderstrike","Thunderstrike","Thunderstrike","[Action] Moonlightning","[Action] Sacrifice Sprite"
                });
            }
            else
            {
                actionName = this.RepeatedSequence(vars,"sequence",new List<string>{
                    "Thunderstrike","Thunderstrike","Thunderstrike","[Action] Thundstar","[Action] Sacrifice Sprite"
                });
            }

            if(actionName == "Severe Thunderstorm")
            {
                GlamourellaChainSevereThunderstorm(aiParams.interr);
                return;
            }
            if(actionName == "Thunderstrike")
            {
                GlamourellaChainThunderstrike(aiParams.interr);
                return;
            }
            if(actionName == "[Action] Sacrifice Sprite")
            {
                // A sacrifice only happens on the third time the cycle reaches this entry. Before
                // that cyclecount rises, and GlamourellaTurn runs again; the wrapped sequence then
                // gives a Thunderstrike. Example: 0 becomes 1 and a strike is played, 1 becomes 2
                // and a strike is played, and at 2 with the sprite out the sprite is targeted and
                // the count returns to 0.
                Minion sprite = celestialState == Field.CelestialAlignment.State.Stars ? aiParams.enemy.GetMinion((int)GlamourellaMinions.STAR) : aiParams.enemy.GetMinion((int)GlamourellaMinions.MOON);
                if(cycleCount >= 2 && sprite.IsOut())
                {
                    cycleCount = 0;
                    vars.ints.Set("cyclecount",cycleCount);
                    // Marks the sprite so GlamSpriteOnDeath queues its explosion.
                    sprite.GetEnemy().variables.bools.Set("spritesacrificed",true);
                    aiParams.interr.singleTarget = sprite.GetEnemy().WorldComb;
                }
                else
                {
                    cycleCount = Mathf.Clamp(cycleCount+1,0,2);
                    vars.ints.Set("cyclecount",cycleCount);
                    GlamourellaTurn(aiParams);
                    return;
                }
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Counts the death, queues an immediate explosion if the sprite was sacrificed, and always
        /// queues a return to the Lightning alignment.
        /// </summary>
        void GlamSpriteOnDeath(EnemyAIParameters aiParams)
        {
            glamSpritesDefeated++;
            if(aiParams.enemy.variables.bools.Get("spritesacrificed",false))
            {
                aiParams.enemy.variables.bools.Set("spritesacrificed",false);
                ActionInterruption explosion = new ActionInterruption();
                explosion.performer = aiParams.enemy.WorldComb;
                explosion.action = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem("[Action] Sprite Explosion");
                main.interruptionQueue.QueueImmediateInterruption(explosion);
            }
            main.interruptionQueue.QueueInterruption(new CelestialInterruption(Field.CelestialAlignment.State.Lightning));
        }

        void MoonSpriteTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Moontouch";

            // Tries a one-time Moonlocked while no enemy in targeting holds a key, then a
            // four-step cycle. Its third step is Fullmoon unless its own bar is positive, in which
            // case it is a 50/50 pick.
            if(!aiParams.enemy.variables.bools.Get("lockmovedone",false) && main.targeting.GetEnemies().All(e => !e.HasKey)) // No one has a lock
            {
                actionName = "[Action] Moonlocked";
                aiParams.enemy.variables.bools.Set("lockmovedone",true);
            }
            else
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Moontouch","[Action] Moonshine",
                    EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) != EffectPolarity.Positive ? "[Action] Fullmoon" :
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                            new Pair<float, string>(1f/2f, "[Action] Moontouch"),
                            new Pair<float, string>(1f/2f, "[Action] Moonshine")
                        }),
                    "[Action] Lunar Essence"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void StarSpriteTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Startouch";

            // Same pattern as MoonSpriteTurn, but the third step checks the opposing bar:
            // Brightsky unless it is negative.
            if(!aiParams.enemy.variables.bools.Get("lockmovedone",false) && main.targeting.GetEnemies().All(e => !e.HasKey)) // No one has a lock
            {
                actionName = "[Action] Starlocked";
                aiParams.enemy.variables.bools.Set("lockmovedone",true);
            }
            else
            {
                actionName = this.RepeatedSequence(aiParams.enemy.variables,"sequence",new List<string>{
                    "[Action] Startouch","[Action] Starshine",
                    EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect()) != EffectPolarity.Negative ? "[Action] Brightsky" :
                        MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                            new Pair<float, string>(1f/2f, "[Action] Startouch"),
                            new Pair<float, string>(1f/2f, "[Action] Starshine")
                        }),
                    "[Action] Drain Light"
                });
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        /// <summary>
        /// Under Stars the fight starts in the Platinum form (1) and the swap coroutine runs on
        /// this component; otherwise it starts as Scrumptious (0).
        /// </summary>
        void PlatScrumpOnInit(EnemyAIParameters aiParams)
        {
            aiParams.enemy.variables.ints.Set("active",0);
            Field.CelestialAlignment.State moonOrStars = CommonObjects.GetFieldMain().celestial.GetState();
            if(moonOrStars == Field.CelestialAlignment.State.Stars)
            {
                aiParams.enemy.variables.ints.Set("active",1);
                this.StartCoroutine(aiParams.enemy.SwapTo(1));
            }
        }

        /// <summary>
        /// Values match the int stored under "active" and passed to swaps.
        /// </summary>
        enum ScrumpPlat
        {
            Scrumptious,Platinum
        }
        /// <summary>
        /// "sequence" is read and then stored as seq+1 at once, so each turn takes one step. Steps
        /// 0-3 are fixed. Step 4 depends on swapcount: 0 gives a plain skill, 1 the form's
        /// performance, more than 1 a 50/50 pick. Step 5 swaps unless swapcount is 0, and step 6
        /// always swaps. Example from fresh Scrumptious: Crush, Delight, Terror, Noise, Loud Tech,
        /// Pose, then a swap to Platinum.
        /// </summary>
        void PlatScrumpTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;

            string actionName = "[Action] Cheery Glow";
            int seq = vars.ints.Get("sequence",0);
            int swapcount = vars.ints.Get("swapcount",0);
            vars.ints.Set("sequence",seq+1);

            ScrumpPlat plat = (ScrumpPlat)(vars.ints.Get("active",0));
            switch(plat)
            {
                case ScrumpPlat.Scrumptious:
                {
                    // The first time health is not above 2/5 without the performance used, it
                    // jumps to step 4 with swapcount 1. This plays the performance this turn and
                    // marks it used.
                    if(!aiParams.enemy.CombatantRef.AbovePercentHealth(2f/5f) && !vars.bools.Get("psperfused",false))
                    {
                        swapcount = 1;
                        seq = 4;
                        vars.ints.Set("sequence",seq+1);
                        vars.ints.Set("swapcount",swapcount);
                        vars.bools.Set("psperfused",true);
                    }
                    switch(seq)
                    {
                        case 0: actionName = "[Action] Painful Crush"; break;
                        case 1: actionName = "[Action] Powerful Delight"; break;
                        case 2: actionName = "[Action] Terror Strike"; break;
                        case 3: actionName = "[Action] Horrible Noise"; break;
                        case 4: 
                        {
                            if(swapcount <= 0)
                            {
                                actionName = "[Action] Loud Tech";
                            }
                            else if(swapcount == 1)
                            {
                                actionName = "[Performance Action] Scrumptious";
                                vars.bools.Set("psperfused",true);
                            }
                            else
                            {
                                actionName = MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>{
                                    new Pair<float, string>(1f/2f, "[Action] Piercing Tech"),
                                    new Pair<float, string>(1f/2f, "[Action] Suggestive Pose")
                                });
                            }
                            break;
                        }
                        case 5:
                        {
                            if(swapcount <= 0)
                            {
                                actionName = "[Action] Suggestive Pose";
                            }
                            else
                            {
                                // The swap helpers return the new form's step-0 skill and set
                                // "sequence" to 1, so the new form goes on from step 1 next turn.
                                actionName = this.SwapToPlatinum(aiParams);
                            }
                            break;
                        }
                        case 6:
                        {
                            actionName = this.SwapToPlatinum(aiParams);
                            break;
                        }
                    }
                    break;
                }

                case ScrumpPlat.Platinum:
                {
                    if(!aiParams.enemy.CombatantRef.AbovePercentHealth(2f/5f) && !vars.bools.Get("psperfused",false))
                    {
                        swapcount = 1;
                        seq = 4;
                        vars.ints.Set("sequence",seq+1);
                        vars.ints.Set("swapcount",swapcount);
                        vars.bools.Set("psperfused",true);
                    }
                    switch(seq)
                    {
                        case 0: actionName = "[Action] Cheery Glow"; break;
                        case 1: actionName = "[Action] Gleeful Self"; break;
                        case 2: actionName = "[Action] Spinning Idol"; break;
                        case 3: actionName = "[Action] GLAM GLAM GLAM!!"; break;
                        case 4: 
                        {
                            if(swapcount <= 0)
                            {
                                actionName = "[Action] Spinning Star";
                            }
                            else if(swapcount == 1)
                            {
                                actionName = "[Performance Action] Platinum";
                                vars.bools.Set("psperfused",true);
                            }
                            else
                            {
                                actionName = MathHelper.SelectRandomWithWeights(new List<Pair<float,string>>{
                                    new Pair<float, string>(1f/2f, "[Action] Spinning Galaxy"),
                                    new Pair<float, string>(1f/2f, "[Action] Hip Hip, Hooray!")
                                });
                            }
                            break;
                        }
                        case 5:
                        {
                            if(swapcount <= 0)
                            {
                                actionName = "[Action] Hip Hip, Hooray!";
                            }
                            else
                            {
                                actionName = this.SwapToScrumptious(aiParams);
                            }
                            break;
                        }
                        case 6:
                        {
                            actionName = this.SwapToScrumptious(aiParams);
                            break;
                        }
                    }
                    break;
                }
            }
            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Queues an immediate swap to form 1, sets "sequence" to 1 and "active" to Platinum, and
        /// adds 1 to swapcount. The returned Cheery Glow is used as this turn's action.
        /// </summary>
        string SwapToPlatinum(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,1);
            main.interruptionQueue.QueueImmediateInterruption(swap);
            vars.ints.Set("sequence",1);
            vars.ints.Set("active",1);
            vars.ints.Set("swapcount",vars.ints.Get("swapcount",0)+1);
            return "[Action] Cheery Glow";
        }

        /// <summary>
        /// Mirror of SwapToPlatinum for form 0, returning Painful Crush.
        /// </summary>
        string SwapToScrumptious(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            EnemySwapInterruption swap = new EnemySwapInterruption(aiParams.enemy,0);
            main.interruptionQueue.QueueImmediateInterruption(swap);
            vars.ints.Set("sequence",1);
            vars.ints.Set("active",0);
            vars.ints.Set("swapcount",vars.ints.Get("swapcount",0)+1);
            return "[Action] Painful Crush";
        }
        
        void PythonTurn(EnemyAIParameters aiParams)
        {
            Combatant c = aiParams.enemy.CombatantRef;
            
            string actionName = "[Action] Bite";
            // Above 1/4 health it picks Bite 3/4 or Venomous Bite 1/4; at or below that the
            // weights flip.
            if(c.AbovePercentHealth(1f/4f))
            {
                List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(3f/4f,"[Action] Bite"),new Pair<float, string>(1f/4f,"[Action] Venomous Bite")
                };
                actionName = MathHelper.SelectRandomWithWeights<string>(weightedActions);
            }
            else
            {
                List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(1f/4f,"[Action] Bite"),new Pair<float, string>(3f/4f,"[Action] Venomous Bite")
                };
                actionName = MathHelper.SelectRandomWithWeights<string>(weightedActions);
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }
        /// <summary>
        /// Inspector-set roll chance for an ink drop on death.
        /// </summary>
        [SerializeField]float pythonInkDropChance;
        /// <summary>
        /// Inspector-set number of drops that completes the ink quest.
        /// </summary>
        [SerializeField]int totalPythonInkDrops;
        /// <summary>
        /// Only while SideGigBopstead04.State is 2: on a successful roll it starts the drop
        /// animation, raises the Lua ink count and sets the state to 3 once the count reaches the
        /// total. For example, with a total of 3, the third drop sets state 3.
        /// </summary>
        void PythonOnDeath(EnemyAIParameters aiParams)
        {
            if(PixelCrushers.DialogueSystem.DialogueLua.GetVariable("SideGigBopstead04.State").AsInt == 2)
            {
                if(MathHelper.RNGRoll(pythonInkDropChance))
                {
                    StartCoroutine(main.effectAnims.WaitForDrop(aiParams.enemy.WorldComb,"InkDrop"));
                    int inkCollected = DialogueLua.GetVariable("SideGigBopstead04.InkCollected").AsInt;
                    inkCollected++;
                    DialogueLua.SetVariable("SideGigBopstead04.InkCollected",inkCollected);
                    if(inkCollected >= totalPythonInkDrops)
                    {
                        DialogueLua.SetVariable("SideGigBopstead04.State", 3);
                    }
                }
            }
        }

        void ShrubbusherTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Clap";
            // At full life it claps. The first damaged turn plays Double Clap, since routineB
            // starts true. Later damaged turns pick Clap 3/4 or Double Clap 1/4.
            if(aiParams.enemy.CombatantRef.IsFullLife())
            {
                actionName = "[Action] Clap";
            }
            else if(aiParams.enemy.variables.bools.Get("routineB",true))
            {
                actionName = "[Action] Double Clap";
                aiParams.enemy.variables.bools.Set("routineB",false);
            }
            else
            {
                List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(3f/4f,"[Action] Clap"),new Pair<float, string>(1f/4f,"[Action] Double Clap")
                };
                actionName = MathHelper.SelectRandomWithWeights<string>(weightedActions);
            }

            Item action = DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = action;
        }

        void MasstropodNormalState(ActionInterruption action)
        {
            // Relative weights 1, 0.75 and 0.5 for the three normal attacks.
            List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(4f/4f,"[Action] Single Clap"),new Pair<float, string>(3f/4f,"[Action] Triple Clap"),new Pair<float, string>(2f/4f,"[Action] Sicker Scratch")
            };
            string actionName = MathHelper.SelectRandomWithWeights<string>(weightedActions);

            Item actionItem = DialogueManager.MasterDatabase.GetItem(actionName);
            action.action = actionItem;
        }

        void MasstropodUberNormalState(ActionInterruption action)
        {
            // Same relative weights as MasstropodNormalState with the Mad actions.
            List<Pair<float,string>> weightedActions = new List<Pair<float, string>>{
                    new Pair<float, string>(4f/4f,"[Action] Mad Single Clap"),new Pair<float, string>(3f/4f,"[Action] Mad Triple Clap"),new Pair<float, string>(2f/4f,"[Action] Mad Sicker Scratch")
            };
            string actionName = MathHelper.SelectRandomWithWeights<string>(weightedActions);

            Item actionItem = DialogueManager.MasterDatabase.GetItem(actionName);
            action.action = actionItem;
        }

        /// <summary>
        /// Stored as an int under "state"; the four values run in the order of the turn cycle
        /// below.
        /// </summary>
        enum MasstropodState
        {
            Normal, Unravelled, Heal, Megaclapped
        }

        /// <summary>
        /// Normal turns pick a weighted attack. Once health is not above half, four turns follow in
        /// order: Unravel (animator "Changed" on), Megaclap ("Changed" off), Sick Recoil, then a
        /// normal attack. Health is only checked again in the Normal state, so at low health this
        /// four-turn cycle repeats.
        /// </summary>
        void MasstropodTurn(EnemyAIParameters aiParams)
        {
            Enemy e = aiParams.enemy;
            Combatant c = e.CombatantRef;

            MasstropodState state = (MasstropodState)e.variables.ints.Get("state",(int)MasstropodState.Normal);
            switch(state)
            {
                case MasstropodState.Normal:
                {
                    if(!c.AbovePercentHealth(1f/2f))
                    {
                        e.variables.ints.Set("state",(int)MasstropodState.Unravelled);
                        aiParams.interr.performer.GetComponent<Animator>().SetBool("Changed",true);
                        aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Unravel"); return;
                    }
                    else
                    {
                        MasstropodNormalState(aiParams.interr); return;
                    }
                }

                case MasstropodState.Unravelled:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Heal);
                    aiParams.interr.performer.GetComponent<Animator>().SetBool("Changed",false);
                    aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Megaclap"); return;
                }

                case MasstropodState.Heal:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Megaclapped);
                    aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Sick Recoil"); return;
                }

                case MasstropodState.Megaclapped:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Normal);
                    MasstropodNormalState(aiParams.interr); return;
                }
            }
            // Only reached when the stored state is outside the four enum values.
            MasstropodNormalState(aiParams.interr);
        }

        /// <summary>
        /// Same four-turn cycle as MasstropodTurn with Mad actions.
        /// </summary>
        void MasstropodUberTurn(EnemyAIParameters aiParams)
        {
            Enemy e = aiParams.enemy;
            Combatant c = e.CombatantRef;

            MasstropodState state = (MasstropodState)e.variables.ints.Get("state",(int)MasstropodState.Normal);
            switch(state)
            {
                case MasstropodState.Normal:
                {
                    if(!c.AbovePercentHealth(1f/2f))
                    {
                        e.variables.ints.Set("state",(int)MasstropodState.Unravelled);
                        aiParams.interr.performer.GetComponent<Animator>().SetBool("Changed",true);
                        aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Mad Unravel"); return;
                    }
                    else
                    {
                        MasstropodUberNormalState(aiParams.interr); return;
                    }
                }

                case MasstropodState.Unravelled:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Heal);
                    aiParams.interr.performer.GetComponent<Animator>().SetBool("Changed",false);
                    aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Mad Megaclap"); return;
                }

                case MasstropodState.Heal:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Megaclapped);
                    aiParams.interr.action = DialogueManager.MasterDatabase.GetItem("[Action] Mad Sick Recoil"); return;
                }

                case MasstropodState.Megaclapped:
                {
                    e.variables.ints.Set("state",(int)MasstropodState.Normal);
                    MasstropodUberNormalState(aiParams.interr); return;
                }
            }
            MasstropodUberNormalState(aiParams.interr);
        }

        void TootstumpTurn(EnemyAIParameters aiParams)
        {
            Enemy e = aiParams.enemy;
            Combatant c = e.CombatantRef;

            string actionName = "[Action] Toot";
            // Alternates turns via "turn", which starts true: a toot (Toooot at or below half
            // health) and then Spin.
            if(e.variables.bools.Get("turn",true))
            {
                if(c.AbovePercentHealth(1f / 2f))
                {
                    actionName = "[Action] Toot";
                }
                else
                {
                    actionName = "[Action] Toooot";
                }
                e.variables.bools.Set("turn",false);
            }
            else
            {
                actionName = "[Action] Spin";
                e.variables.bools.Set("turn",true);
            }
            aiParams.interr.action = DialogueManager.MasterDatabase.GetItem(actionName);
        }

        /// <summary>
        /// State 0 runs the normal cycle while above 30% health. Crossing that line plays the
        /// signature once, moves to state 1 and resets "sequence", so the cycle starts over.
        /// </summary>
        void HadleyTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Hadley Strike";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            switch(vars.ints.Get("state"))
            {
                case 0:
                {
                    if(c.AbovePercentHealth(3f/10f))
                    {
                        actionName = this.HadleyNormalSequence(vars);
                    }
                    else
                    {
                        vars.ints.Set("sequence",0);
                        vars.ints.Set("state",1);
                        actionName = "[Action] Hadley Signature";
                    }
                    break;
                }
                
                case 1:
                {
                    actionName = this.HadleyNormalSequence(vars);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Three-step cycle under "sequence".
        /// </summary>
        string HadleyNormalSequence(AIVariables vars) { return this.RepeatedSequence(vars,"sequence",new List<string>{
            "[Action] Hadley Strike","[Action] Tenorattack","[Action] Neststrike"
        }); }

        /// <summary>
        /// Raises the shared Lua bird count and sets this bird's defeated flag, which
        /// MadamNormalState reads.
        /// </summary>
        void HadleyOnDeath(EnemyAIParameters aiParams)
        {
            int birdsDefeated = DialogueLua.GetVariable("Claire.BirdsDefeated").AsInt;
            DialogueLua.SetVariable("Claire.BirdsDefeated",birdsDefeated+1);
            DialogueLua.SetVariable("Claire.HadleyDefeated",true);
        }

        /// <summary>
        /// Before the signature it uses a three-step cycle under "sequence1"; after it, a two-step
        /// cycle under a separate "sequence2". The second cycle therefore starts at its first
        /// entry.
        /// </summary>
        void BoxxaTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Boxxa Strike";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            switch(vars.ints.Get("state"))
            {
                case 0:
                {
                    if(c.AbovePercentHealth(3f/10f))
                    {
                        actionName = this.RepeatedSequence(vars,"sequence1",new List<string>{"[Action] Strongbeak","[Action] Boxxa Strike","[Action] Neststrike"});
                    }
                    else
                    {
                        vars.ints.Set("state",1);
                        actionName = "[Action] Boxxa Signature";
                    }
                    break;
                }
                
                case 1:
                {
                    actionName = this.RepeatedSequence(vars,"sequence2",new List<string>{"[Action] Boxxa Strike","[Action] Neststrike"});
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void BoxxaOnDeath(EnemyAIParameters aiParams)
        {
            int birdsDefeated = DialogueLua.GetVariable("Claire.BirdsDefeated").AsInt;
            DialogueLua.SetVariable("Claire.BirdsDefeated",birdsDefeated+1);
            DialogueLua.SetVariable("Claire.BoxxaDefeated",true);
        }

        /// <summary>
        /// Two-step cycle under "sequence1".
        /// </summary>
        string ZeenNormalSequence(AIVariables vars) { return this.RepeatedSequence(vars,"sequence1",new List<string>{
            "[Action] Zeen Strike","[Action] Neststrike"
        }); }

        /// <summary>
        /// Crossing 30% health sets state 1 and resets "sequence1", playing Squawkcharge. The next
        /// turn plays the signature and moves to state 2, and then the normal cycle resumes from
        /// its start.
        /// </summary>
        void ZeenTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Zeen Strike";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            int end = vars.ints.Get("end",0);

            switch(vars.ints.Get("state"))
            {
                case 0:
                {
                    if(c.AbovePercentHealth(3f/10f))
                    {
                        actionName = this.ZeenNormalSequence(vars);
                    }
                    else
                    {
                        vars.ints.Set("sequence1",0);
                        vars.ints.Set("state",1);
                        actionName = "[Action] Squawkcharge";
                    }
                    break;
                }
                
                case 1:
                {
                    vars.ints.Set("state",2);
                    actionName = "[Action] Zeen Signature";
                    break;
                }

                case 2:
                {
                    actionName = this.ZeenNormalSequence(vars);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void ZeenOnDeath(EnemyAIParameters aiParams)
        {
            int birdsDefeated = DialogueLua.GetVariable("Claire.BirdsDefeated").AsInt;
            DialogueLua.SetVariable("Claire.BirdsDefeated",birdsDefeated+1);
            DialogueLua.SetVariable("Claire.ZeenDefeated",true);
        }

        /// <summary>
        /// Three-step cycle under "sequence".
        /// </summary>
        string DiresquawkNormalSequence(AIVariables vars) { return this.RepeatedSequence(vars,"sequence",new List<string>{
                "[Action] Dire Strike","[Action] Squawkcharge","[Action] Neststrike"
        });}

        /// <summary>
        /// Same threshold pattern as HadleyTurn, with the signature played once and then the normal
        /// cycle restarted.
        /// </summary>
        void DiresquawkTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Dire Strike";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            switch(vars.ints.Get("state"))
            {
                case 0:
                {
                    if(c.AbovePercentHealth(3f/10f))
                    {
                        actionName = this.DiresquawkNormalSequence(vars);
                    }
                    else
                    {
                        vars.ints.Set("state",1);
                        vars.ints.Set("sequence",0);
                        actionName = "[Action] Dire Signature";
                    }
                    break;
                }
                
                case 1:
                {
                    actionName = this.DiresquawkNormalSequence(vars);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void DiresquawkOnDeath(EnemyAIParameters aiParams)
        {
            int birdsDefeated = DialogueLua.GetVariable("Claire.BirdsDefeated").AsInt;
            DialogueLua.SetVariable("Claire.BirdsDefeated",birdsDefeated+1);
            DialogueLua.SetVariable("Claire.DireDefeated",true);
        }

        /// <summary>
        /// Five-step cycle. Each bird slot plays that bird's strike if the Lua flag says it was
        /// defeated, otherwise its signature, and the cycle ends with Soprano Soothe.
        /// </summary>
        string MadamNormalState(AIVariables aiVars)
        {
            return this.RepeatedSequence(aiVars,"sequence1",new List<string>{
                    DialogueLua.GetVariable("Claire.HadleyDefeated").AsBool ? "[Action] Hadley Strike" : "[Action] Hadley Signature",
                    DialogueLua.GetVariable("Claire.BoxxaDefeated").AsBool ? "[Action] Boxxa Strike" : "[Action] Boxxa Signature",
                    DialogueLua.GetVariable("Claire.ZeenDefeated").AsBool ? "[Action] Zeen Strike" : "[Action] Zeen Signature",
                    DialogueLua.GetVariable("Claire.DireDefeated").AsBool ? "[Action] Dire Strike" : "[Action] Dire Signature",
                    "[Action] Soprano Soothe"
            });
        }

        /// <summary>
        /// State 0 plays the normal cycle until health is not above half, then starts the
        /// performance and moves to state 1. State 1 cycles "sequence2" while the enemy performance
        /// runs. Once it has ended, the method moves to state 2, restarts "sequence1" and replaces
        /// this turn's pick with the normal cycle's first entry.
        /// </summary>
        void MadamTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Soprano Soothe";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            switch(vars.ints.Get("state"))
            {
                case 0:
                {
                    if(!c.AbovePercentHealth(1f/2f))
                    {
                        vars.ints.Set("state",1);
                        actionName = "[Performance Action] Burlesque Bossanova";
                    }
                    else
                    {
                        actionName = MadamNormalState(aiParams.enemy.variables);
                    }
                    break;
                }
                
                case 1:
                {
                    actionName = this.RepeatedSequence(vars,"sequence2",new List<string>{
                        "[Action] Neststrike",
                        "[Action] Racy Whispers",
                        "[Action] Soprano Soothe"
                    });
                    if(!main.perfs.IsEnemyPerformanceActive())
                    {
                        vars.ints.Set("state",2);
                        vars.ints.Set("sequence1",0);
                        actionName = MadamNormalState(aiParams.enemy.variables);
                    }
                    break;
                }

                case 2:
                {
                    actionName = MadamNormalState(aiParams.enemy.variables);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void MadamOnDeath(EnemyAIParameters aiParams)
        {

        }

        /// <summary>
        /// Fixed five-step cycle of Mad signatures, with no defeated-flag checks.
        /// </summary>
        string MadamUberNormalState(AIVariables aiVars)
        {
            return this.RepeatedSequence(aiVars,"sequence1",new List<string>{
                    "[Action] Mad Hadley Signature",
                    "[Action] Mad Boxxa Signature",
                    "[Action] Mad Zeen Signature",
                    "[Action] Mad Dire Signature",
                    "[Action] Mad Soprano Soothe"
            });
        }

        /// <summary>
        /// Same state flow as MadamTurn with Mad actions and the Mad performance.
        /// </summary>
        void MadamUberTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Mad Soprano Soothe";

            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            switch(vars.ints.Get("state",0))
            {
                case 0:
                {
                    if(!c.AbovePercentHealth(1f/2f))
                    {
                        vars.ints.Set("state",1);
                        actionName = "[Performance Action] Mad Burlesque Bossanova";
                    }
                    else
                    {
                        actionName = MadamUberNormalState(aiParams.enemy.variables);
                    }
                    break;
                }
                
                case 1:
                {
                    actionName = this.RepeatedSequence(vars,"sequence2",new List<string>{
                        "[Action] Mad Neststrike",
                        "[Action] Mad Racy Whispers",
                        "[Action] Mad Soprano Soothe"
                    });
                    if(!main.perfs.IsEnemyPerformanceActive())
                    {
                        vars.ints.Set("state",2);
                        vars.ints.Set("sequence1",0);
                        actionName = MadamUberNormalState(aiParams.enemy.variables);
                    }
                    break;
                }

                case 2:
                {
                    actionName = MadamUberNormalState(aiParams.enemy.variables);
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void MadamUberOnDeath(EnemyAIParameters aiParams)
        {

        }

        void KkwakClaireTurn(EnemyAIParameters aiParams)
        {
            string actionName = "[Action] Sick Scratch I";
            Combatant c = aiParams.enemy.CombatantRef;
            AIVariables vars = aiParams.enemy.variables;
            // The skill level is read before the switch, so a level-up written here applies from
            // the next turn. It moves one level per turn: I→II when not above 3/4, II→III when not
            // above 1/4.
            string skillLevel = vars.strings.Get("skill_level","I");

            switch(skillLevel)
            {
                case "I":
                    if(!c.AbovePercentHealth(3f/4f))
                    {
                        vars.strings.Set("skill_level","II");
                    }
                    break;
                case "II":
                    if(!c.AbovePercentHealth(1f/4f))
                    {
                        vars.strings.Set("skill_level","III");
                    }
                    break;
            }

            // Starts true and is cleared by the first measure whose CodeName is not KkwakHype. A
            // stave with no measures leaves it true and triggers Ultimate REMIX.
            bool allKHype = true;
            Stave enemyStave = aiParams.enemy.WorldComb.actionBar.StaveRef;
            for(int i = 0; i < enemyStave.MeasureCount(); i++)
            {
                if(aiParams.enemy.WorldComb.actionBar.StaveRef.GetMeasure(i).LookupValue("CodeName") != "KkwakHype")
                {
                    allKHype = false;
                    break;
                }
            }

            if(allKHype)
            {
                actionName = "[Action] Ultimate REMIX";
            }
            else
            {
                actionName = RepeatedSequence(vars,"sequence",new List<string>{
                    ((Func<string>)(() => { return enemyStave.GetBarEffect().LookupValue("CodeName") == "Fortify" ? "[Action] Hype Scratch "+skillLevel : "[Action] Strong Scratch "+skillLevel; }))(),
                    MathHelper.SelectRandomWithWeights<string>(new List<Pair<float,string>>{new Pair<float, string>(1f/2f, "[Action] Sick Scratch "+skillLevel),new Pair<float, string>(1f/2f, "[Action] Bushy Scratch "+skillLevel)}),
                    "[Action] Hype Scratch "+skillLevel,
                    MathHelper.SelectRandomWithWeights(new List<Pair<float, string>>{
                        new Pair<float, string>(1f/4f, "[Action] Hype Scratch "+skillLevel),
                        new Pair<float, string>(1f/4f, "[Action] Sick Scratch "+skillLevel),
                        new Pair<float, string>(1f/4f, "[Action] Bushy Scratch "+skillLevel),
                        new Pair<float, string>(1f/4f, "[Action] K'Hype "+skillLevel)
                    })
                });
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        /// <summary>
        /// Caches main and builds the routine table. Each entry sets only the delegates that
        /// routine needs; the rest keep their default value.
        /// </summary>
        void Start()
        {
            main = GetComponent<CombatMain>();
            routines = new Dictionary<string, EnemyEvents>(){
                {"Python", new EnemyEvents(){onEnemyTurn = PythonTurn, onDeath = PythonOnDeath}},
                {"Shrubbusher", new EnemyEvents(){onEnemyTurn = ShrubbusherTurn}},
                {"Shrubbanshee", new EnemyEvents(){onEnemyTurn = ShrubbansheeTurn}},
                {"Tootstump", new EnemyEvents(){onEnemyTurn = TootstumpTurn}},
                {"Masstropod", new EnemyEvents(){onEnemyTurn = MasstropodTurn}},
                {"MasstropodUber", new EnemyEvents(){onEnemyTurn = MasstropodUberTurn}},
                {"Boombox", new EnemyEvents(){onEnemyTurn = BoomboxTurn, onDeath = BoomboxOnDeath}},
                {"Boompidge", new EnemyEvents(){onEnemyTurn = BoompidgeTurn}},
                {"Gaz", new EnemyEvents(){onEnemyTurn = GazTurn}},
                {"Sheryl", new EnemyEvents(){onEnemyTurn = SherylTurn}},
                {"Vertebellow", new EnemyEvents(){onEnemyTurn = VertebellowTurn}},
                {"Milkshake", new EnemyEvents(){onEnemyTurn = MilkshakeTurn}},
                {"Hadley", new EnemyEvents(){onEnemyTurn = HadleyTurn, onDeath = HadleyOnDeath}},
                {"Boxxa", new EnemyEvents(){onEnemyTurn = BoxxaTurn, onDeath = BoxxaOnDeath}},
                {"Zeen", new EnemyEvents(){onEnemyTurn = ZeenTurn, onDeath = ZeenOnDeath}},
                {"Diresquawk", new EnemyEvents(){onEnemyTurn = DiresquawkTurn, onDeath = DiresquawkOnDeath}},
                {"Madam", new EnemyEvents(){onEnemyTurn = MadamTurn, onDeath = MadamOnDeath}},
                {"MadamUber", new EnemyEvents(){onEnemyTurn = MadamUberTurn, onDeath = MadamUberOnDeath}},
                {"KkwakClaire", new EnemyEvents(){onEnemyTurn = KkwakClaireTurn}},
                {"NelDummy", new EnemyEvents(){onPlayerTurn = NelDummyPlayerTurn}},
                {"BriffTutorial", new EnemyEvents(){onPlayerTurn = BriffTutorialPlayerTurn}},
                {"Chuckridge", new EnemyEvents(){onEnemyTurn = ChuckridgeTurn}},
                {"CuttlefishA", new EnemyEvents(){onEnemyTurn = CuttlefishATurn}},
                {"CuttlefishB", new EnemyEvents(){onEnemyTurn = CuttlefishBTurn}},
                {"CuttlefishC", new EnemyEvents(){onEnemyTurn = CuttlefishCTurn}},
                {"MadChuckridge", new EnemyEvents(){onEnemyTurn = MadChuckridgeTurn}},
                {"MadCuttlefishA", new EnemyEvents(){onEnemyTurn = MadCuttlefishATurn}},
                {"MadCuttlefishB", new EnemyEvents(){onEnemyTurn = MadCuttlefishBTurn}},
                {"MadCuttlefishC", new EnemyEvents(){onEnemyTurn = MadCuttlefishCTurn}},
                {"Conchonko", new EnemyEvents(){onEnemyTurn = ConchonkoTurn, onHit = ConchonkoOnHit}},
                {"Horndaddy", new EnemyEvents(){onEnemyTurn = HorndaddyTurn, onHit = CheckWhaleQuestFishDefeated}},
                {"Splutterspit", new EnemyEvents(){onEnemyTurn = SplutterspitTurn, onHit = CheckWhaleQuestFishDefeated}},
                {"Bagpuff", new EnemyEvents(){onEnemyTurn = BagpuffTurn, onHit = CheckWhaleQuestFishDefeated}},
                {"CorruptedBabby", new EnemyEvents(){onEnemyTurn = CorruptedBabbyTurn, onPlayerTurn = CorruptedBabbyPlayerTurn}},
                {"MadCorruptedBabby", new EnemyEvents(){onEnemyTurn = MadCorruptedBabbyTurn}},
                {"PlatScrump", new EnemyEvents(){onEnemyTurn = PlatScrumpTurn, onInit = PlatScrumpOnInit}},
                {"Twinklespark", new EnemyEvents(){onEnemyTurn = TwinklesparkTurn}},
                {"Harpleen", new EnemyEvents(){onEnemyTurn = HarpleenTurn}},
                {"Flaunthaunter", new EnemyEvents(){onEnemyTurn = FlaunthaunterTurn}},
                {"Ravestone", new EnemyEvents(){onEnemyTurn = RavestoneTurn, onHit = RavestoneOnHit}},
                {"Glamourella", new EnemyEvents(){onEnemyTurn = GlamourellaTurn, onInit = GlamourellaInit}},
                {"MoonSprite", new EnemyEvents(){onEnemyTurn = MoonSpriteTurn, onDeath = GlamSpriteOnDeath}},
                {"StarSprite", new EnemyEvents(){onEnemyTurn = StarSpriteTurn, onDeath = GlamSpriteOnDeath}},
                {"Mooncloud", new EnemyEvents(){onEnemyTurn = MooncloudTurn}},
                {"Starcloud", new EnemyEvents(){onEnemyTurn = StarcloudTurn}},
                {"Shrubborger", new EnemyEvents(){onEnemyTurn = ShrubborgerTurn}},
                {"Pedalhead", new EnemyEvents(){onEnemyTurn = PedalheadTurn, onDeath = PedalheadOnDeath}},
                {"Tingtung", new EnemyEvents(){onEnemyTurn = TingtungTurn, onHit = TingtungOnHit}},
                {"Puppettoot", new EnemyEvents(){onEnemyTurn = PuppettootTurn}},
                {"Rats", new EnemyEvents(){onEnemyTurn = RatsTurn}},
                {"Dac", new EnemyEvents(){onEnemyTurn = DacTurn}},
                {"Rona", new EnemyEvents(){onEnemyTurn = RonaTurn, onDeath = RonaOnDeath}},
                {"Trista", new EnemyEvents(){onEnemyTurn = TristaTurn, onDeath = TristaOnDeath}},
                {"Headbang", new EnemyEvents(){onEnemyTurn = HeadbangTurn, onDeath = HeadbangOnDeath}},
                {"WIP", new EnemyEvents(){onEnemyTurn = WIPTurn, onDeath = WIPOnDeath}},
                {"WIP_Len", new EnemyEvents(){onEnemyTurn = WIP_LenTurn, onInit = WIPBandmateOnInit, onDeath = WIPBandmateOnDeath}},
                {"WIP_Simr", new EnemyEvents(){onEnemyTurn = WIP_SimrTurn, onInit = WIPBandmateOnInit, onDeath = WIPBandmateOnDeath}},
                {"WIP_Bov", new EnemyEvents(){onEnemyTurn = WIP_BovTurn, onInit = WIPBandmateOnInit, onDeath = WIPBandmateOnDeath}},
                {"WIP_Bren", new EnemyEvents(){onEnemyTurn = WIP_BrenTurn, onInit = WIPBandmateOnInit, onDeath = WIPBandmateOnDeath}},
                {"KwakDrunk", new EnemyEvents(){onEnemyTurn = KwakDrunkTurn}},
                {"EventSecurity", new EnemyEvents(){onEnemyTurn = EventSecurityTurn}},
                {"Duncubus", new EnemyEvents(){onEnemyTurn = DuncubusTurn, onHit = DuncubusOnHit}},
                {"Orbomina", new EnemyEvents(){onEnemyTurn = OrbominaTurn, onHit = OrbominaOnHit}},
                {"Fiendship", new EnemyEvents(){onEnemyTurn = FiendshipTurn}},
                {"Pokalyps", new EnemyEvents(){onEnemyTurn = PokalypsTurn}},
                {"PokChamp", new EnemyEvents(){onEnemyTurn = PokChampTurn}},
                {"Ghoulstump", new EnemyEvents(){onEnemyTurn = GhoulstumpTurn}},
                {"Boohiss", new EnemyEvents(){onEnemyTurn = BoohissTurn}},
                {"UltChamp", new EnemyEvents(){onEnemyTurn = UltChampTurn, onDeath = UltChampOnDeath, onPlayerTurn = UltChampPlayerTurn}},
                {"MutillaBOTB", new EnemyEvents(){onEnemyTurn = MutillaTurn, onHit = MutillaOnHit}},
                {"Maelstrona", new EnemyEvents(){onEnemyTurn = MaelstronaTurn}},
                {"MaelArm", new EnemyEvents(){onEnemyTurn = MaelArmTurn, onDeath = MaelArmOnDeath}},
                {"MaelWing", new EnemyEvents(){onEnemyTurn = MaelWingTurn, onDeath = MaelWingOnDeath}},
                {"KkwakFinal", new EnemyEvents(){onEnemyTurn = KkwakFinalTurn}},
                {"RHMinion", new EnemyEvents(){onEnemyTurn = RHMinionTurn}},
                {"Cuttlebuddy", new EnemyEvents(){onEnemyTurn = CuttlebuddyTurn}},
                {"WeaverOfDarkness", new EnemyEvents(){onEnemyTurn = WeaverTurn}},
                {"Bird", new EnemyEvents(){onEnemyTurn = BirdTurn}},
                {"Fish", new EnemyEvents(){onEnemyTurn = FishTurn}}
            };
        }

        /// <summary>
        /// Returns the bundle for the routine name. An unknown name logs an error and returns
        /// default(EnemyEvents).
        /// </summary>
        public EnemyEvents GetEnemyEventRoutines(string AIRoutine)
        {
            if(routines.ContainsKey(AIRoutine))
            {
                return routines[AIRoutine];
            }
            Debug.LogError("Enemy routine "+AIRoutine+" not found in enemy routine dictionary.");
            return default(EnemyEvents);
        }

        /// <summary>
        /// Builds the interruption with the performer set, wraps it with the enemy in an
        /// EnemyAIParameters value and runs the routine's onEnemyTurn, which fills in the action.
        /// An unknown routine logs an error, and the interruption is returned with no action set.
        /// </summary>
        public ActionInterruption ChooseEnemyAction(string AIRoutine, Enemy enemy, WorldCombatant wComb)
        {
            ActionInterruption interr = new ActionInterruption();
            interr.performer = wComb;
            EnemyAIParameters aiParams = default(EnemyAIParameters);
            aiParams.interr = interr;
            aiParams.enemy = enemy;
            if(routines.ContainsKey(AIRoutine))
            {
                routines[AIRoutine].onEnemyTurn(aiParams);
            }
            else
            {
                Debug.LogError("Enemy routine "+AIRoutine+" not found in enemy routine dictionary.");
            }
            return interr;
        }

        /// <summary>
        /// Cycles through a fixed list, one entry per call. The index is stored under varName and
        /// wraps with modulo, so with 3 entries the stored index goes 0→1→2→0. Every entry in the
        /// list is built before the call, so any weighted random pick inside the list is rolled
        /// even on turns when another index is returned. A stored index at or beyond the list
        /// length wraps the same way, so a caller that shares one varName between lists of different
        /// lengths goes on from the wrapped position when it switches to the shorter list.
        /// </summary>
        string RepeatedSequence(AIVariables vars, string varName, List<string> actionNames)
        {
            // Example: a stored 5 with three entries reads index 2 and stores 0. An empty list
            // makes the modulo divide by zero and throw.
            int index = vars.ints.Get(varName,0) % actionNames.Count;
            string actionName = actionNames[index];
            vars.ints.Set(varName,(index+1)%actionNames.Count);
            return actionName;
        }

        /// <summary>
        /// The first turn plays Skill05 and sets RHLock. After two random turns it plays the diss
        /// track once: the dialogue is queued and Skill01 is played. Later turns pick evenly from
        /// Skill02-04, and DissTrack is clamped to 2.
        /// </summary>
        void RHMinionTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            int dissCount = vars.ints.Get("DissTrack",0);
            string actionName = "[Action] RHMinionSkill05";
            if(!vars.bools.Get("RHLock",false))
            {
                actionName = "[Action] RHMinionSkill05";
                vars.bools.Set("RHLock",true);
            }
            else if(dissCount >= 2 && !vars.bools.Get("disstrackused",false))
            {
                this.main.interruptionQueue.QueueInterruption(new DialogueInterruption("Dialogue/BotB/Faye Diss Track"));
                actionName = "[Action] RHMinionSkill01";
                vars.bools.Set("disstrackused",true);
            }
            else
            {
                actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{new Pair<float, string>(1f/3f, "[Action] RHMinionSkill02"),new Pair<float, string>(1f/3f, "[Action] RHMinionSkill03"),new Pair<float, string>(1f/3f, "[Action] RHMinionSkill04")});
                dissCount++;
            }
            vars.ints.Set("DissTrack",Mathf.Clamp(dissCount,0,2));

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void BoomboxTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            // Alternates the two Boom Beats volumes.
            string actionName = this.RepeatedSequence(vars,"sequence",new List<string>{"[Action] Boom Beats Vol. 1","[Action] Boom Beats Vol. 2"});

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void GazTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            // Alternates Gull Shout and Gull Blast.
            string actionName = this.RepeatedSequence(vars,"sequence",new List<string>{"[Action] Gull Shout","[Action] Gull Blast"});

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void SherylTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            // Alternates Crow Shout and Crow Blast.
            string actionName = this.RepeatedSequence(vars,"sequence",new List<string>{"[Action] Crow Shout","[Action] Crow Blast"});

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void BoomboxOnDeath(EnemyAIParameters aiParams)
        {
            // Records in Lua that the boombox was destroyed.
            DialogueLua.SetVariable("Claire.BoomboxDestroyed",true);
        }

        void BoompidgeTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Pidgeriot";
            // The first turn plays Pidgeriot, or Pidgejam if its own bar is positive. After that
            // it is always a 50/50 pick between Pidgejam and Pidgefake.
            switch(vars.ints.Get("state",0))
            {
                case 0:
                {
                    vars.ints.Set("state",1);
                    if(EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.GetBarEffect()) != EffectPolarity.Positive)
                    {
                        actionName = "[Action] Pidgeriot";
                    }
                    else
                    {
                        actionName = "[Action] Pidgejam";
                    }
                    break;
                }
                case 1:
                {
                    actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                        new Pair<float, string>(1f/2f, "[Action] Pidgejam"),
                        new Pair<float, string>(1f/2f, "[Action] Pidgefake")
                    });
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void VertebellowTurn(EnemyAIParameters aiParams)
        {
            AIVariables vars = aiParams.enemy.variables;
            string actionName = "[Action] Broken Bellow";
            Combatant c = aiParams.enemy.CombatantRef;
            // The first turn plays Broken Bellow, or Reverbellow if the opposing bar is negative.
            // Later turns play Reverbellow above half health, else a 50/50 pick with Soothing
            // Bellow.
            switch(vars.ints.Get("state",0))
            {
                case 0:
                {
                    vars.ints.Set("state",1);
                    if(EnumAccessors.GetPolarity(aiParams.interr.performer.selfStave.otherStave.GetBarEffect()) != EffectPolarity.Negative)
                    {
                        actionName = "[Action] Broken Bellow";
                    }
                    else
                    {
                        actionName = "[Action] Reverbellow";
                    }
                    break;
                }
                case 1:
                {
                    if(c.AbovePercentHealth(1f/2f))
                    {
                        actionName = "[Action] Reverbellow";
                    }
                    else
                    {
                        actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                            new Pair<float, string>(1f/2f, "[Action] Soothing Bellow"),
                            new Pair<float, string>(1f/2f, "[Action] Reverbellow")
                        });
                    }
                    break;
                }
            }

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }

        void MilkshakeTurn(EnemyAIParameters aiParams)
        {
            Combatant c = aiParams.enemy.CombatantRef;
            // Sick Trick 3/4 and Slip Trick 1/4 while above half health; the weights swap at or
            // below half.
            float sickChance = 3f/4f;
            float slipChance = 1f/4f;
            if(!c.AbovePercentHealth(1f/2f))
            {
                sickChance = 1f/4f;
                slipChance = 3f/4f;
            }
            string actionName = MathHelper.SelectRandomWithWeights<string>(new List<Pair<float, string>>{
                new Pair<float, string>(sickChance, "[Action] Sick Trick"),
                new Pair<float, string>(slipChance, "[Action] Slip Trick")
            });

            Item actionItem = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(actionName);
            aiParams.interr.action = actionItem;
        }
    }
}
