/*
 * Picks the targets of combat actions and builds the turn-menu entries used to choose them. Start
 * fills a table that gives each UsageTargeting kind two things: an init method and a getter. The
 * init method builds cursors and menu items. The getter turns an ActionInterruption into a list of
 * combatants. BeginTargeting writes the targeting kind into the animator, and InitTargeting later
 * reads an animator's CurrentTargeting integer to choose which init method to run. Menu clicks
 * store a single target and then call MixAnotherOrQueue. Most getters return one of the shared
 * preallocated lists, which is cleared on the next such call, so callers must use a result before
 * asking again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using Combat.UI;
using Rewired;
using PixelCrushers.DialogueSystem;
using Animancer;
using UnityEngine.UI;
using ArticyEnums;

namespace Combat
{
    /// <summary>
    /// Start fetches CombatMain with GetComponent on this same object, so the attribute makes sure
    /// it is present.
    /// </summary>
    [RequireComponent(typeof(CombatMain))]
    public class Targeting : MonoBehaviour
    {
        private CombatMain main;
        private Core.Party party;
        private Animator turnMenuStateMachine;

        /// <summary>
        /// Item1 builds the targeting menu and Item2 resolves the final targets; Dead and
        /// SingleAlly share GetSingleAlly, so a dead target is resolved only through the
        /// interruption's singleTarget.
        /// </summary>
        private Dictionary<ArticyEnums.UsageTargeting, (Action, Func<ActionInterruption, List<WorldCombatant>>)> targetingActions;

        private ArticyEnums.UsageTargeting currentTargeting;
        /// <summary>
        /// Holds the enemy last highlighted in single-enemy targeting, so InitSingleEnemy can
        /// preselect it the next time the menu opens.
        /// </summary>
        public WorldCombatant targetMemory;

        /// <summary>
        /// InitTargeting sorts this list top to bottom by screen height, and the menu entry indexes
        /// rely on that order.
        /// </summary>
        private List<Enemy> enemies;
        private List<WorldCombatant> bandmates;
        /// <summary>
        /// Shared by GetSelf, GetSingleEnemy, GetSingleAlly, GetEnemiesWorldComb and
        /// GetLivingCharsWorldComb, and each of them clears it, so a list returned earlier changes
        /// under its holder.
        /// </summary>
        private List<WorldCombatant> worldCombPrealloc;
        /// <summary>
        /// Shared by GetChars and GetPresentChars, so the living, dead and present lists overwrite
        /// each other.
        /// </summary>
        private List<CombatCharacter> combatCharPrealloc;
        /// <summary>
        /// Rebuilt by every init method and handed to the turn menu as its entry list.
        /// </summary>
        List<TurnMenuItem.Data> turnPrealloc;

        /// <summary>
        /// Icon for the single entry that InitAll shows in place of one entry per enemy.
        /// </summary>
        [SerializeField]
        private Sprite allEnemiesIcon;

        [SerializeField]
        private Sprite partyIcon;

        /// <summary>
        /// The list capacities of 10 only size the first allocation; the lists grow if more entries
        /// are added.
        /// </summary>
        void Start()
        {
            // init components
            main = GetComponent<CombatMain>();
            party = CommonObjects.GetParty();
            // BeginTargeting writes the CurrentTargeting integer and the Targeting trigger to this
            // animator.
            turnMenuStateMachine = GetComponent<Animator>();

            // init data structures/lists
            enemies = new List<Enemy>(10);
            bandmates = new List<WorldCombatant>(10);
            worldCombPrealloc = new List<WorldCombatant>(10);
            combatCharPrealloc = new List<CombatCharacter>(10);
            turnPrealloc = new List<TurnMenuItem.Data>(10);

            targetingActions = new Dictionary<ArticyEnums.UsageTargeting, (Action, Func<ActionInterruption, List<WorldCombatant>>)>
            {
                { ArticyEnums.UsageTargeting.Single,    (InitSingleEnemy,  GetSingleEnemy) },
                { ArticyEnums.UsageTargeting.All,       (InitAll,          GetAll) },
                { ArticyEnums.UsageTargeting.Self,      (InitSelf,         GetSelf) },
                { ArticyEnums.UsageTargeting.Party,     (InitParty,        GetParty) },
                { ArticyEnums.UsageTargeting.Dead,      (InitDead,         GetSingleAlly) },
                { ArticyEnums.UsageTargeting.SingleAlly,(InitSingleAlly,   GetSingleAlly) },
            };
            // Starts on Single until InitTargeting reads the real kind from the animator.
            currentTargeting = ArticyEnums.UsageTargeting.Single;
        }

        /// <summary>
        /// Must run after Start has created the lists. It needs at least one object tagged
        /// CombatEnemy, because the bandmates are read from enemies[0] and indexing an empty list
        /// throws.
        /// </summary>
        public void InitPostTroop()
        {
            // enemies
            enemies.Clear();
            // Tag-search order is kept only until the next SortEnemiesByYCoord call.
            var enemyObjects = GameObject.FindGameObjectsWithTag("CombatEnemy");
            foreach (var eo in enemyObjects)
            {
              enemies.Add(Logging.GetComponent<Enemy>(eo));
            }

            // bandmates
            bandmates.Clear();
            // If the first enemy reports swappable enemies, GetEnemiesOrBandmates returns these in
            // place of the troop.
            foreach (var e in enemies[0].GetSwappableEnemies())
            {
              bandmates.Add(e.GetComponent<WorldCombatant>());
            }
        }

        public void AddEnemy(Enemy enemy)
        {
            // The new enemy is added at the end and is not placed by height until InitTargeting
            // sorts the list again.
            enemies.Add(enemy);
        }

        public void RemoveEnemy(Enemy enemy)
        {
            // Removes the first match and does nothing if the enemy is not in the list.
            enemies.Remove(enemy);
        }

        public List<WorldCombatant> GetTargets(ActionInterruption interr)
        {
            ArticyEnums.UsageTargeting targeting = interr.action.GetUsageTargeting();
            // A targeting value missing from the table throws KeyNotFoundException, and the
            // returned list may be a shared preallocated one.
            return targetingActions[targeting].Item2.Invoke(interr);
        }

        /// <summary>
        /// Returns a new list each call. Self gives the performer's stave, Other gives its
        /// otherStave, and All gives both in that order; any other value gives an empty list.
        /// </summary>
        public List<Stave> GetTargetedStaves(ArticyEnums.StaveTargeting t, WorldCombatant performer)
        {
            List<Stave> staves = new List<Stave>();
            Stave staveSelf = performer.selfStave;

            switch (t)
            {
                case ArticyEnums.StaveTargeting.Self:
                {
                    staves.Add(staveSelf);
                    break;
                }
                case ArticyEnums.StaveTargeting.Other:
                {
                    staves.Add(staveSelf.otherStave);
                    break;
                }
                case ArticyEnums.StaveTargeting.All:
                {
                    staves.Add(staveSelf);
                    staves.Add(staveSelf.otherStave);
                    break;
                }
            }
            return staves;
        }

        public void BeginTargeting(ActionInterruption interr, int hypeCost, int stockCost)
        {
            ShowSelectionEffects(interr.action, interr.performer);

            // Only the first chained action gets selection effects; any later chained actions are
            // not shown.
            if (interr.chainedActions.Count > 0)
            {
                ShowSelectionEffects(interr.chainedActions[0].action, interr.performer);
            }
            interr.hypeCost  = hypeCost;
            interr.stockCost = stockCost;

            // this triggers the TurnMenu to switch targeting mode
            turnMenuStateMachine.SetInteger("CurrentTargeting", (interr.action as Asset).LookupInt("UsageTargeting"));
            turnMenuStateMachine.SetTrigger("Targeting");
            main.ui.turnMenu.AnimateSelect(true);
        }

        private void ShowSelectionEffects(PixelCrushers.DialogueSystem.Item action, WorldCombatant performer)
        {
            // Actions without a StaveActionSlot skip the stave highlight entirely.
            PixelCrushers.DialogueSystem.Item actionSlot = DialogueManager.MasterDatabase.GetSlot(action, "StaveActionSlot");

            if (actionSlot != null)
            {
                ArticyEnums.StaveTargeting staveTargeting = actionSlot.GetStaveTargeting();
                List<Stave> targetedStaves                = GetTargetedStaves(staveTargeting, performer);

                ArticyEnums.StaveTargetingStyle style = actionSlot.GetStaveTargetingStyle();

                // Styles other than Constant and Multiply keep a range of 1.
                int rangeMax = 1;
                switch (style)
                {
                    case ArticyEnums.StaveTargetingStyle.Constant:
                    {
                        rangeMax = (actionSlot as Asset).LookupInt("EffectRangeMax");
                        break;
                    }
                    case ArticyEnums.StaveTargetingStyle.Multiply:
                    {
                        // The count comes from bandmates whenever there are any. For example,
                        // EffectRangeMax 2 with three enemies gives a rangeMax of 6.
                        int count = GetEnemiesOrBandmates().Count;
                        rangeMax = (actionSlot as Asset).LookupInt("EffectRangeMax") * count;
                        break;
                    }
                }

                foreach (var s in targetedStaves)
                {
                    s.ShowSelectionEffects(rangeMax);
                }
            }
        }

        private void SelectEnemyStave(int index)
        {
            var e = enemies[index];
            var uiSlider = e.WorldComb.actionBar.SliderRef;

            Logging.GetComponent<Animator>(uiSlider.gameObject).SetBool("Selected", true);
            Logging.GetComponent<StaveSlider>(uiSlider.gameObject).nameContainer.SetActive(true);

            // move the slider to the top so it doesn't render behind others
            e.WorldComb.actionBar.SliderRef.transform.SetAsLastSibling();
        }

        private void DeselectEnemy(int index)
        {
            // Deselecting does not restore the sibling order that SelectEnemyStave changed.
            var slider = enemies[index].WorldComb.actionBar.SliderRef;

            Logging.GetComponent<Animator>(slider.gameObject).SetBool("Selected", false);
            Logging.GetComponent<StaveSlider>(slider.gameObject).nameContainer.SetActive(false);
        }

        public void CleanUp()
        {
            main.ui.ClearCursors();
            main.playerStave.ClearSelectionEffects();
            main.enemyStave.ClearSelectionEffects();

            // Deselects every enemy by index, not just the one last selected.
            DeselectEnemies();
        }

        public void DeselectEnemies()
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                DeselectEnemy(i);
            }
        }

        private void MixAnotherOrQueue()
        {
            // For example, with MixIndex 0 and a maximum of 2 while in the mix menu, the index
            // becomes 1 and the action is queued. At the maximum, control falls to the Queueing
            // branch.
            int mixIndex = main.turnMenuAnim.GetInteger("MixIndex");
            // if already in mix menu, and possible to mix
            if (main.turnMenuAnim.GetBool("MixMenu") && mixIndex < MixMenuBehavior.GetMixMaxIndex())
            {
                main.turnMenuAnim.SetTrigger("MixAnother");
                main.turnMenuAnim.SetInteger("MixIndex", mixIndex + 1);
                // adds it to the battle queue, then the update will see it in MixAnother state
                main.AddPlayerAction();
            }
            else // otherwise animate queueing and back to normal turn menu mode
            {
                main.turnMenuAnim.SetTrigger("Queueing");
            }
        }

        public void InitTargeting(Animator anim)
        {
            // Sorting comes before the init method so the entry indexes built next match the
            // top-to-bottom enemy order.
            SortEnemiesByYCoord();

            currentTargeting = (ArticyEnums.UsageTargeting)anim.GetInteger("CurrentTargeting");
            targetingActions[currentTargeting].Item1();
        }

        /* Targeting independent functions */

        /// =====================================

        private void InitSelf()
        {
            // Adds one cursor, which is pointed at the active character when the single entry is
            // selected.
            main.ui.AddCursor();

            turnPrealloc.Clear();
            var data = TurnMenuItem.NewData;

            var ac = main.party.ActiveChar().articyChar;
            data.title = (ac as Asset).LookupValue("DisplayName");
            data.sprite = CommonObjects.GetGlobalSprite(ac, "StavePortrait");
            data.onSelect = (data) =>
            {
                main.ui.ShowCursors(true);
                main.ui.CursorSelectSingle(main.GetActiveCharCombatant());
            };
            data.onClick = (data) =>
            {
                MixAnotherOrQueue();
            };

            turnPrealloc.Add(data);

            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        /// <summary>
        /// Returns the performer whatever its team, reusing the shared list.
        /// </summary>
        private List<WorldCombatant> GetSelf(ActionInterruption action)
        {
            worldCombPrealloc.Clear();

            worldCombPrealloc.Add(action.performer);

            return worldCombPrealloc;
        }

        /// =====================================
        /// Single

        private void InitSingleEnemy()
        {
            // Adds a single cursor that each entry's onSelect moves to its own enemy.
            main.ui.AddCursor();

            turnPrealloc.Clear();
            // for each enemy
            for (int i = 0; i < enemies.Count; i++)
            {
                var data = TurnMenuItem.NewData;
                var e = enemies[i];
                // setup ui title and sprite with enemy defined data
                data.title = e.GetFullDisplayName();
                data.sprite = e.GetStavePortrait();
                // keep track of which enemy in the list we are representing
                data.targetIndex = i;
                // from the list of enemies, construct an entry in the turn menu
                data.onSelect = (data) =>
                {
                    // Clears every highlight first so only the chosen enemy stays selected as the
                    // selection moves.
                    DeselectEnemies();

                    main.ui.ShowCursors(true);

                    SelectEnemyStave(data.targetIndex);

                    main.ui.CursorSelectSingle(enemies[data.targetIndex].WorldComb);

                    targetMemory = enemies[data.targetIndex].WorldComb;
                };
                data.onClick = (data) =>
                {
                    // Looks up by index at click time, so the entry refers to whatever enemy holds
                    // that slot when it is clicked.
                    var e = enemies[data.targetIndex];
                    main.SetSingleTarget(e.WorldComb);

                    MixAnotherOrQueue();
                };

                turnPrealloc.Add(data);
            }

            // FindIndex gives -1 when targetMemory is null or no longer in the list, and Max turns
            // that into the first entry.
            int idx = Mathf.Max(0, enemies.FindIndex(w => w.WorldComb == targetMemory));
            main.ui.turnMenu.listControl.selectedContentID = idx;

            // call into turn menu in action bar
            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        // pick one target, remembering it if targeting cancels to the next action
        private List<WorldCombatant> GetSingleEnemy(ActionInterruption action)
        {
            // An explicit singleTarget always wins. A player performer without one gets a random
            // enemy from the troop, never the bandmates, and that enemy is written back so later
            // calls return the same target. Other teams target the active character.
            TeamLuke team = action.performer.team;
            worldCombPrealloc.Clear();

            // use a random enemy, if none are selected
            if (action.singleTarget != null)
            {
                worldCombPrealloc.Add(action.singleTarget);
            }
            else if (team == TeamLuke.Player)
            {
                // Range with integers excludes the upper bound, so idx runs from 0 to Count minus
                // 1; there must be at least one enemy.
                int idx = UnityEngine.Random.Range(0, enemies.Count);
                worldCombPrealloc.Add(enemies[idx].WorldComb);
                action.singleTarget = enemies[idx].WorldComb;
            }
            else
            {
                worldCombPrealloc.Add(main.GetActiveCharCombatant());
            }

            return worldCombPrealloc;
        }

        /// =====================================
        /// All

        private void InitAll()
        {
            // Adds one cursor per enemy or bandmate. GetEnemiesOrBandmates is called again on each
            // pass, which may refill the shared list, but it returns the same contents.
            var enemyCount = GetEnemiesOrBandmates().Count;
            for (int i = 0; i < enemyCount; i++)
            {
                var button = main.ui.AddCursor();
                main.ui.CursorSelect(button, GetEnemiesOrBandmates()[i]);
            }

            turnPrealloc.Clear();
            var data = TurnMenuItem.NewData;

            data.title = CommonObjects.GetGlobal().gameStrings.LookupString("MiscStrings", "AllEnemies");
            data.sprite = allEnemiesIcon;
            data.onSelect = (data) =>
            {
                // Highlights the staves of the troop enemies, even when the cursors point at
                // bandmates.
                for (int i = 0; i < enemies.Count; i++)
                {
                    SelectEnemyStave(i);
                }

                main.ui.ShowCursors(true);
            };
            data.onClick = (data) =>
            {
                MixAnotherOrQueue();
            };

            turnPrealloc.Add(data);

            // call into turn menu in action bar
            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        private List<WorldCombatant> GetAll(ActionInterruption action)
        {
            // A player performer hits the enemies or bandmates, and an enemy performer hits every
            // living party member. Any other team gets an empty list.
            TeamLuke team = action.performer.team;
            worldCombPrealloc.Clear();

            // if we're on the player team, our targets are the enemies or bandmates
            if (team == TeamLuke.Player)
            {
                return GetEnemiesOrBandmates();
            }
            // otherwise its the player
            else if(team == TeamLuke.Enemy)
            {
                return GetLivingCharsWorldComb();
            }
            else
            {
                return worldCombPrealloc;
            }
        }

        /// =====================================
        /// Party

        private void InitParty()
        {
            // Adds one cursor per living party member, in order of distance from the active
            // character.
            var allies = GetLivingCharsWorldComb();
            for (int i = 0; i < allies.Count; i++)
            {
                var button = main.ui.AddCursor();
                main.ui.CursorSelect(button, allies[i]);
            }

            turnPrealloc.Clear();
            var data = TurnMenuItem.NewData;

            data.title = CommonObjects.GetGlobal().gameStrings.LookupString("MiscStrings", "Party");
            data.sprite = partyIcon;
            data.onSelect = (data) =>
            {
                main.ui.ShowCursors(true);
            };
            data.onClick = (data) =>
            {
                MixAnotherOrQueue();
            };

            turnPrealloc.Add(data);

            // call into turn menu in action bar
            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        private List<WorldCombatant> GetParty(ActionInterruption action)
        {
            // A player performer targets the living party, and an enemy performer targets the
            // whole troop with no death check. Any other team gets an empty list.
            TeamLuke team = action.performer.team;
            worldCombPrealloc.Clear();

            // if we're on the player team, we target the allies
            if (team == TeamLuke.Player)
            {
                return GetLivingCharsWorldComb();
            }
            // otherwise it's the enemy troop
            else if (team == TeamLuke.Enemy)
            {
                return GetEnemiesWorldComb();
            }
            else
            {
                return worldCombPrealloc;
            }
        }

        /// =====================================
        /// SingleAlly

        private void InitSingleAlly()
        {
            // Adds a single cursor that each entry's onSelect moves to its own ally.
            main.ui.AddCursor();

            turnPrealloc.Clear();
            // This is the shared combatCharPrealloc, which later calls to GetChars or
            // GetPresentChars overwrite.
            var allies = GetLivingChars();
            for (int i = 0; i < allies.Count; i++)
            {
                var data = TurnMenuItem.NewData;
                var e = allies[i];
                // setup ui title and sprite with ally defined data
                var ac = e.PartyChar.articyChar;
                data.title = (ac as Asset).LookupValue("DisplayName");
                data.sprite = CommonObjects.GetGlobalSprite(ac, "StavePortrait");
                // keep track of which ally in the list we are representing
                data.targetIndex = i;
                // from the list of allies, construct an entry in the turn menu
                data.onSelect = (data) =>
                {
                    main.ui.ShowCursors(true);
                    // Rebuilds the living list when the entry is selected, so the index points
                    // into the current living set.
                    main.ui.CursorSelectSingle(GetLivingCharsWorldComb()[data.targetIndex]);
                };
                data.onClick = (data) =>
                {
                    main.SetSingleTarget(GetLivingCharsWorldComb()[data.targetIndex]);
                    MixAnotherOrQueue();
                };

                turnPrealloc.Add(data);
            }

            // call into turn menu in action bar
            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        private List<WorldCombatant> GetSingleAlly(ActionInterruption action)
        {
            // A stored target is kept only if it is on the performer's own team. Otherwise a
            // player performer gets the active character and any other performer targets itself.
            TeamLuke team = action.performer.team;
            worldCombPrealloc.Clear();

            // we can only target our own team
            if (action.singleTarget != null && action.singleTarget.team == action.performer.team)
            {
                worldCombPrealloc.Add(action.singleTarget);
            }
            // use active if player selected
            else if (team == TeamLuke.Player)
            {
                worldCombPrealloc.Add(main.GetActiveCharCombatant());
            }
            // otherwise we're an ally
            else
            {
                worldCombPrealloc.Add(action.performer);
            }

            return worldCombPrealloc;
        }

        /// =====================================
        /// Dead

        private void InitDead()
        {
            // With no dead characters, the menu is shown with no entries but one cursor is still
            // added.
            main.ui.AddCursor();

            turnPrealloc.Clear();
            var dead = GetDeadChars();
            for (int i = 0; i < dead.Count; i++)
            {
                var data = TurnMenuItem.NewData;
                var d = dead[i];
                // setup ui title and sprite with dead member defined data
                var ac = d.PartyChar.articyChar;
                data.title = (ac as Asset).LookupValue("DisplayName");
                data.sprite = CommonObjects.GetGlobalSprite(ac, "StavePortrait");
                // keep track of which dead member in the list we are representing
                data.targetIndex = i;
                // from the list of dead members, construct an entry in the turn menu
                data.onSelect = (data) =>
                {
                    main.ui.ShowCursors(true);
                    // Rebuilds the dead list when the entry is selected, so a character revived
                    // since then shifts the index.
                    main.ui.CursorSelectSingle(GetDeadChars()[data.targetIndex].WorldComb);
                };
                data.onClick = (data) =>
                {
                    main.SetSingleTarget(GetDeadChars()[data.targetIndex].WorldComb);
                    MixAnotherOrQueue();
                };

                turnPrealloc.Add(data);
            }

            // call into turn menu in action bar
            main.ui.turnMenu.ShowTargets(turnPrealloc);
        }

        /* END Targeting */

        /// =====================================

        /* Misc getters/setters/init */

        public List<Enemy> GetEnemies()
        {
            // Returns the live list itself, so changes made by the caller change this component's
            // enemy order.
            return enemies;
        }
        public void SortEnemiesByYCoord()
        {
            enemies.Sort(EnemyTargetingComparison);
        }
        private List<WorldCombatant> GetEnemiesWorldComb()
        {
            worldCombPrealloc.Clear();
            foreach (var e in enemies)
            {
                // Reuses the shared list, so this result replaces any earlier result from the same
                // buffer.
                worldCombPrealloc.Add(e.WorldComb);
            }
            return worldCombPrealloc;
        }
        // sorts top to bottom to match UI
        private int EnemyTargetingComparison(Enemy enemy1, Enemy enemy2)
        {
            // Comparing e2 with e1 reverses the usual order, so higher positions come first. For
            // example, enemies at y 3 and y 1 sort as 3 then 1.
            float e2y = enemy2.transform.position.y;
            float e1y = enemy1.transform.position.y;
            return e2y.CompareTo(e1y);
        }

        public List<WorldCombatant> GetEnemiesOrBandmates()
        {
            // if the enemy is swappable, return the list of bandmates
            if (bandmates.Count > 0)
            {
                return bandmates;
            }
            // otherwise return this troop
            return GetEnemiesWorldComb();
        }

        public List<CombatCharacter> GetLivingChars()
        {
            return GetChars(DeathState.Alive);
        }
        public List<CombatCharacter> GetDeadChars()
        {
            return GetChars(DeathState.Dead);
        }
        // only pick the ones in the given death state
        private List<CombatCharacter> GetChars(DeathState deathState)
        {
            combatCharPrealloc.Clear();
            foreach (var c in main.chars)
            {
                // Characters with no WorldComb are left out, so only those present in the fight
                // count.
                if (c.WorldComb != null && c.WorldComb.deathState == deathState)
                {
                    combatCharPrealloc.Add(c);
                }
            }
            // Sorting by distance from the active character puts the nearest first, and the menu
            // indexes follow this order.
            combatCharPrealloc.Sort(CharTargetingComparison);
            return combatCharPrealloc;
        }
        private List<WorldCombatant> GetLivingCharsWorldComb()
        {
            worldCombPrealloc.Clear();
            var chars = GetLivingChars();
            foreach (var c in chars)
            {
                worldCombPrealloc.Add(c.WorldComb);
            }
            return worldCombPrealloc;
        }
        public List<CombatCharacter> GetPresentChars()
        {
            // Keeps every character that has a WorldComb, alive or dead, in the same shared buffer
            // that GetChars uses.
            combatCharPrealloc.Clear();
            foreach (var c in main.chars)
            {
                if (c.WorldComb != null)
                {
                    combatCharPrealloc.Add(c);
                }
            }
            combatCharPrealloc.Sort(CharTargetingComparison);
            return combatCharPrealloc;
        }

        // sorts by closest to farthest from active, which is used to sort the turn menu
        // list so the clostest character is at the start of the list
        private int CharTargetingComparison(CombatCharacter char1, CombatCharacter char2)
        {
            // Sorts in ascending order. For example, distances 4 and 2 put the character at
            // distance 2 first.
            var activeAction = party.ActiveChar();
            var distFrom1 = char1.DistanceFrom(activeAction);
            var distFrom2 = char2.DistanceFrom(activeAction);

            return distFrom1.CompareTo(distFrom2);
        }
    }
}
