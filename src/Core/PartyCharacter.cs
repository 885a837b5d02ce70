/*
 * Holds one party member's runtime state: a Combatant whose stats come from a database item, two
 * equipment slot lists, and class-specific graphics loaded through Addressables. Init must run
 * before anything else, because it creates CombatantRef, the slot lists and the type-to-list map
 * that the other methods use. The class comes from the item in mod slot 1, or from the character's
 * default class when that slot is empty. Equip and ApplyData route class changes through
 * ClassChange, which reloads graphics and keeps life at the same percentage. RecomputeStats
 * rebuilds stats as a level-table base plus layers, and StatDamageCalculator turns those into
 * current values.
 */
#region

using System;
using System.Collections.Generic;
using Combat;
using Field;
using Global;
using PixelCrushers.DialogueSystem;
using Saving;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#endregion

namespace Core
{
    public class PartyCharacter : MonoBehaviour
    {
        /// <summary>
        /// Addressable references for one class's field animator, combat animator and full
        /// portrait; LoadClassGraphics picks one entry from characterGraphics by class code name.
        /// </summary>
        [Serializable]
        public class Graphics
        {
            public UnityEngine.AddressableAssets.AssetReference fieldAnimator;
            public UnityEngine.AddressableAssets.AssetReference combatAnimator;
            public UnityEngine.AddressableAssets.AssetReference fullPortrait;
        }

        public string articyCharName;

        [SerializeField] private StringCharGraphicsDictionary characterGraphics;

        public Sprite charNameImage;
        public int characterIndex;
        public StatsSerialized inherentBonusStats;
        public StatsSerialized inherentLevelGrowth;

        /// <summary>
        /// Keyed by class code name, with each list indexed by party level; RecomputeStats reads
        /// levelStats[class][party.level], so every list needs an entry for each reachable level.
        /// </summary>
        public StringListStatsDictionary levelStats;

        /// <summary>
        /// Beat and Mod both point at the same EquippedMods list and Patch at EquippedPatches; a
        /// type missing from this map throws in Equip and ReplaceEquipment, while
        /// DecorateWithEquipment checks for it first.
        /// </summary>
        private Dictionary<ArticyEnums.ItemType, List<Item>> typeEquipmentMapping;
        private Party party;
        private Inventory inventory;
        private Actor defaultActor;

        public Graphics CurrentClassSpecifics { get; private set; }
        public bool Paralyzed { get; set; }
        /// <summary>
        /// Becomes true only when the field animator load completes, and ClassChange resets it to
        /// false until the new class's load finishes.
        /// </summary>
        public bool DoneLoadingFieldAnim { get; private set; }
        public string CodeName { get; private set; }
        public string DisplayName { get; private set; }
        public Combatant CombatantRef { get; private set; }
        public Item articyChar { get; private set; }
        public List<Item> EquippedMods { get; private set; }
        public List<Item> EquippedPatches { get; private set; }

        public void Init()
        {
            // Created first because RecomputeStats copies current life and hype from CombatantRef.
            CombatantRef = new Combatant(CommonObjects.GetDamageCalc().playerStatCap);

            articyChar = DialogueManager.MasterDatabase.GetItem(articyCharName);
            CodeName = articyChar.LookupValue("CodeName");
            DisplayName = articyChar.LookupValue("DisplayName");
            defaultActor = DialogueManager.MasterDatabase.GetActorSlot(articyChar, "DefaultActor");

            party = CommonObjects.GetParty();
            inventory = CommonObjects.GetInventory();
            Paralyzed = false;
            DoneLoadingFieldAnim = false;

            // setup equipment
            EquippedMods = inventory.GenerateEmptySlots(Consts.Core.NumModSlots);
            EquippedPatches = inventory.GenerateEmptySlots(party.patchSlotAmountMax);
            // Both slot lists must exist before this call, since GetClass reads EquippedMods[1];
            // with no action bar, only the level stats and patch layers are applied.
            RecomputeStats(null, false);
            typeEquipmentMapping = new Dictionary<ArticyEnums.ItemType, List<Item>>
            {
                { ArticyEnums.ItemType.Beat, EquippedMods },
                { ArticyEnums.ItemType.Mod, EquippedMods },
                { ArticyEnums.ItemType.Patch, EquippedPatches }
            };

            // Needs party, CodeName and defaultActor from above, since it reads listeners from the
            // party and matches actors by code name and default actor id.
            LoadClassGraphics();

            // Filled to the maximum only after RecomputeStats, so Current.MaxLife and MaxHype
            // already hold computed values.
            CombatantRef.CurrentLife = CombatantRef.Current.MaxLife;
            CombatantRef.CurrentHype = CombatantRef.Current.MaxHype;
        }

        public void RecomputeStats(ActionBar actionBar, bool isCounter = false)
        {
            RecomputeStats(CombatantRef, GetClass(), EquippedPatches, actionBar, isCounter);
        }

        /// <summary>
        /// Works on any Combatant but first copies life and hype from CombatantRef, so a separate
        /// combatant starts from this character's current values; ResetStatsLayers clears the
        /// layers, so each call rebuilds them from scratch instead of piling them up.
        /// </summary>
        public void RecomputeStats(Combatant comb, Item classObj, List<Item> patches, ActionBar actionBar, bool isCounter)
        {
            comb.CurrentLife = CombatantRef.CurrentLife;
            comb.CurrentHype = CombatantRef.CurrentHype;
            comb.Level = party.level;
            comb.ResetStatsLayers();
            var hasBreakSpeedCap = false;

            // level ups
            comb.Base.LoadFromSerialized(
                levelStats[GetClassName(classObj)][party.level]
            );

            // equipment: patches
            foreach (var p in patches)
            {
                var patStats = party.statsCache.LoadFromItem(p);
                comb.AddStatsLayer(patStats);
            }

            if (actionBar != null)
            {
                // bar effects
                var effStats = party.statsCache.LoadFromItem(actionBar.StaveRef.GetBarEffect());
                comb.AddStatsLayer(effStats);

                // current measure
                var beat = actionBar.GetCurrentMeasure();
                var beatStats = party.statsCache.LoadFromItem(beat);
                comb.AddStatsLayer(beatStats);

                // A measure with BreakSpeedCap lifts the Speed cap from comb.StatCap to
                // playerSpeedBreakCap in the final step.
                if (beat.LookupValue("SpecialProperty") == "BreakSpeedCap")
                {
                    hasBreakSpeedCap = true;
                }

                // The extra layer needs both a patch with HasteBoost and a current measure whose
                // code name is Haste; it also lifts the speed cap.
                var haste = FindPatchByProperty("HasteBoost");
                if (haste != null && beat.LookupValue("CodeName") == "Haste")
                {
                    var boostStats =
                        party.statsCache.LoadFromItem(
                            DialogueManager.MasterDatabase.GetSlot(haste, "SpecialEffect"));
                    comb.AddStatsLayer(boostStats);
                    hasBreakSpeedCap = true;
                }
            }

            if (isCounter)
            {
                var counterStats = party.statsCache.LoadFromItem(party.beatCounterEffectItem);
                comb.AddStatsLayer(counterStats);
            }

            // bench buff
            if (actionBar != null && this != party.ActiveChar())
            {
                // The bench bonus applies only in combat, when an action bar is given, and only to
                // characters other than the active one.
                var benchStats = party.statsCache.LoadFromItem(party.benchBonusPlayerItem);
                comb.AddStatsLayer(benchStats);
            }

            // compute current
            var damageCalc = CommonObjects.GetDamageCalc();
            // For example, with a StatCap of 100 and a playerSpeedBreakCap of 150, Speed is
            // clamped at 150 only when a break flag was set above; every other stat still uses
            // StatCap.
            var speedCap = hasBreakSpeedCap ? damageCalc.playerSpeedBreakCap : comb.StatCap;
            damageCalc.RecomputeCurrent(comb, speedCap);
        }

        /// <summary>
        /// The old class is read before the slots are replaced so ClassChange can compare ids;
        /// Clear and AddRange keep the same list objects that typeEquipmentMapping holds.
        /// </summary>
        public void ApplyData(PartyCharacterSaver.Data data)
        {
            var oldClass = GetClass();
            EquippedMods.Clear();
            EquippedPatches.Clear();
            EquippedMods.AddRange(data.EquippedMods.ConvertAll(i => DialogueManager.MasterDatabase.GetItem(i)));
            EquippedPatches.AddRange(
                data.EquippedPatches.ConvertAll(i => DialogueManager.MasterDatabase.GetItem(i))
            );
            ClassChange(oldClass);

            // The saved values are assigned after ClassChange, so its percentage rescaling does
            // not change them.
            CombatantRef.CurrentLife = data.CurrentLife;
            CombatantRef.CurrentHype = data.CurrentHype;
            Paralyzed = false;
        }

        /// <summary>
        /// Equipment is stored by item name, and ApplyData looks each name up again in the master
        /// database.
        /// </summary>
        public PartyCharacterSaver.Data RecordData()
        {
            var data = new PartyCharacterSaver.Data();
            data.CurrentLife = CombatantRef.CurrentLife;
            data.CurrentHype = CombatantRef.CurrentHype;

            data.EquippedMods = EquippedMods.ConvertAll(i => i.Name);
            data.EquippedPatches = EquippedPatches.ConvertAll(i => i.Name);

            return data;
        }

        /// <summary>
        /// Does nothing for a null item, or for an item the inventory lacks unless it is the empty
        /// item, which is how a slot is cleared.
        /// </summary>
        public void Equip(int slot, Item item)
        {
            if (item == null ||
                (inventory.HasItem(item.Name) == false &&
                 inventory.IsEmpty(item) == false))
            {
                return;
            }

            var iType = CoreHelper.GetItemType(item);
            // The class is read from the slot before it is overwritten; it only matters when slot
            // 1 of the shared beat and mod list changes.
            var oldClass = GetClass(typeEquipmentMapping[iType][slot]);
            typeEquipmentMapping[iType][slot] = item;

            // Only slot 1 of the beat and mod list sets the class; any other beat or mod slot is
            // written here without recomputing stats.
            if ((iType == ArticyEnums.ItemType.Beat || iType == ArticyEnums.ItemType.Mod) && slot == 1)
            {
                // class replacement
                ClassChange(oldClass);
            }
            else if (iType == ArticyEnums.ItemType.Patch)
            {
                RecomputeStats(null, false);
            }

            // Keeps life within 1 and the new MaxLife; for example, life 95 after MaxLife drops
            // from 100 to 80 becomes 80.
            CombatantRef.CurrentLife = Mathf.Clamp(CombatantRef.CurrentLife, 1f,
                CombatantRef.Current.MaxLife);
        }

        /// <summary>
        /// Returns the first equipped patch whose SpecialProperty matches, or null if none does.
        /// </summary>
        public Item FindPatchByProperty(string prop) => EquippedPatches.Find(p => p.LookupValue("SpecialProperty") == prop);

        public Item FindModByProperty(string prop) => EquippedMods.Find(m => m.LookupValue("SpecialProperty") == prop);

        /// <summary>
        /// Swaps every slot holding an item with srcItem's id, matched by id; it does not recompute
        /// stats or check for a class change.
        /// </summary>
        public void ReplaceEquipment(Item srcItem, Item destItem)
        {
            var itemType = CoreHelper.GetItemType(srcItem);
            var list = typeEquipmentMapping[itemType];
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].id == srcItem.id)
                {
                    list[i] = destItem;
                }
            }
        }

        /// <summary>
        /// Tags each output item that this character has equipped with the character and its first
        /// matching slot index; beats and mods share one list, so the index points into
        /// EquippedMods.
        /// </summary>
        public void DecorateWithEquipment(List<OutputItem> items)
        {
            foreach (var i in items)
            {
                var type = CoreHelper.GetItemType(i.item);

                if (typeEquipmentMapping.ContainsKey(type))
                {
                    var idx = typeEquipmentMapping[type].FindIndex(it => it.id == i.item.id);

                    if (idx >= 0)
                    {
                        i.character = this;
                        i.slotIndex = idx;
                    }
                }
            }
        }

        private void LoadClassGraphics()
        {
            CurrentClassSpecifics = characterGraphics[GetClassName()];

            // On completion, if a Player-tagged object exists, refreshes its animators and
            // restores the animation only for the active character, matching the SaveAnimation
            // call in ClassChange.
            CurrentClassSpecifics.fieldAnimator.LoadAssetAsync<RuntimeAnimatorController>().Completed += handle =>
            {
                var player = GameObject.FindWithTag("Player");

                if (player != null)
                {
                    var pScript = player.GetComponent<FieldPlayer>();

                    if (party.ActiveChar() == this)
                    {
                        pScript.SetCharacterAnimator();
                        pScript.entity.RestoreAnimation();
                    }

                    pScript.SetCutsceneCharAnimators();
                }

                DoneLoadingFieldAnim = true;
            };

            // No callback is attached; GetCurrentCombatAnim reads this reference's Asset after the
            // load completes.
            CurrentClassSpecifics.combatAnimator.LoadAssetAsync<RuntimeAnimatorController>();

            // Full portrait listeners get preCallback before the load starts and postCallback with
            // the loaded sprite when it completes.
            foreach (var g in party.fullPortraitListeners)
            {
                g.preCallback.Invoke(gameObject);
            }

            var loadHandle = CurrentClassSpecifics.fullPortrait.LoadAssetAsync<Sprite>();

            loadHandle.Completed += handle =>
            {
                foreach (var g in party.fullPortraitListeners)
                {
                    g.postCallback.Invoke(gameObject, (Sprite)handle.Result);
                }
            };

            // Reloads the portrait of every actor whose name starts with CodeName; only the actor
            // matching the DefaultActor slot notifies the default portrait listeners.
            foreach (var actor in DialogueManager.MasterDatabase.actors.FindAll(a => a.Name.StartsWith(CodeName)))
            {
                LoadPortrait(actor, actor.id == defaultActor.id);
            }
        }

        /// <summary>
        /// The defaultActor parameter hides the field, so the callback uses this.defaultActor for
        /// the sprite; the current portrait is unloaded, then the class's PortraitIndex alternate
        /// is awaited as the main portrait.
        /// </summary>
        private async void LoadPortrait(Actor actor, bool defaultActor)
        {
            if (defaultActor)
            {
                foreach (var g in party.defaultPortraitListeners)
                {
                    g.preCallback
                        .Invoke(gameObject);
                }
            }

            actor.UnloadPortraitSprite();

            var portraitIdx = GetClass().LookupInt("PortraitIndex");
            await actor.LoadAlternatePortraitAsMainAsync(portraitIdx);

            if (defaultActor)
            {
                foreach (var g in party.defaultPortraitListeners)
                {
                    g.postCallback.Invoke(gameObject, this.defaultActor.portrait.sprite);
                }
            }
        }

        private void OnDestroy()
        {
            UnloadClassGraphics();
        }

        /// <summary>
        /// Releases all three class asset references and clears the dialogue character info cache;
        /// the null checks cover a missing DialogueManager instance or conversation model.
        /// </summary>
        private void UnloadClassGraphics()
        {
            CurrentClassSpecifics.fieldAnimator.ReleaseAsset();
            CurrentClassSpecifics.combatAnimator.ReleaseAsset();
            CurrentClassSpecifics.fullPortrait.ReleaseAsset();

            if (DialogueManager.instance != null && DialogueManager.instance.conversationModel != null)
            {
                DialogueManager.instance.conversationModel.ClearCharacterInfoCache();
            }
        }

        public void ExitCombat()
        {
            // Recomputing without an action bar drops the bar, measure and bench layers that were
            // added during combat.
            Paralyzed = false;
            RecomputeStats(null, false);
        }

        /// <summary>
        /// Graphics reload only when the class id differs, but stats are always recomputed, with
        /// life keeping its ratio: 50 of 100 with a new MaxLife of 120 becomes 60, and the result
        /// never drops below 1.
        /// </summary>
        private void ClassChange(Item oldClass)
        {
            if (GetClass().id != oldClass.id)
            {
                // reload anim
                var player = GameObject.FindWithTag("Player");

                if (player != null)
                {
                    var p = player.GetComponent<FieldPlayer>();

                    if (party.ActiveChar() == this)
                    {
                        p.entity.SaveAnimation();
                    }
                }

                // Stays false until the new field animator load completes in LoadClassGraphics.
                DoneLoadingFieldAnim = false;
                UnloadClassGraphics();
                LoadClassGraphics();
            }

            var oldPercent = CombatantRef.CurrentLife / CombatantRef.Current.MaxLife;
            RecomputeStats(null, false);
            var newLife = Mathf.Clamp(oldPercent * CombatantRef.Current.MaxLife, 1f, CombatantRef.Current.MaxLife);
            CombatantRef.CurrentLife = newLife;
        }

        /// <summary>
        /// Meant to be called each frame, since it scales by Time.deltaTime; with scale 0.5, Spirit
        /// 10 and SpecialHypeRegen 2, hype rises 6 per second, capped at MaxHype.
        /// </summary>
        public void RegenHype(float hypeSpiritScale)
        {
            CombatantRef.CurrentHype =
                Mathf.Clamp(
                    CombatantRef.CurrentHype + Time.deltaTime * GetHypeRegenRate(hypeSpiritScale),
                    0,
                    CombatantRef.Current.MaxHype
                );
        }

        /// <summary>
        /// Same per-frame scheme, using the LifeRegen stat and clamping between 0 and MaxLife.
        /// </summary>
        public void RegenLife(float hypeSpiritScale)
        {
            CombatantRef.CurrentLife =
                Mathf.Clamp(
                    CombatantRef.CurrentLife + Time.deltaTime * GetLifeRegenRate(hypeSpiritScale),
                    0,
                    CombatantRef.Current.MaxLife
                );
        }

        public float GetHypeRegenRate(float hypeSpiritScale) =>
            hypeSpiritScale * (CombatantRef.Current.Spirit + CombatantRef.Current.SpecialHypeRegen);

        public float GetLifeRegenRate(float hypeSpiritScale) =>
            hypeSpiritScale * CombatantRef.Current.GetStatByName("LifeRegen");

        /// <summary>
        /// Slot 1 of EquippedMods holds the item that decides the class.
        /// </summary>
        public Item GetClass()
        {
            var totem = EquippedMods[1];
            return GetClass(totem);
        }

        /// <summary>
        /// An empty slot falls back to the character's DefaultClass; otherwise the mod's ModClass
        /// slot gives the class.
        /// </summary>
        public Item GetClass(Item mod)
        {
            if (inventory.IsNullOrEmpty(mod))
                return DialogueManager.MasterDatabase.GetSlot(articyChar, "DefaultClass");
            return DialogueManager.MasterDatabase.GetSlot(mod, "ModClass");
        }

        public string GetClassName() => GetClassName(GetClass());

        public string GetClassName(Item classObj) => classObj.LookupValue("CodeName");

        public Sprite GetCurrentPortrait()
        {
            return defaultActor.GetPortraitSprite();
        }

        public RuntimeAnimatorController GetCurrentFieldAnim() =>
            CurrentClassSpecifics.fieldAnimator.Asset as RuntimeAnimatorController;

        public RuntimeAnimatorController GetCurrentCombatAnim() =>
            CurrentClassSpecifics.combatAnimator.Asset as RuntimeAnimatorController;

        public Sprite GetCurrentFullPortrait() =>
            CurrentClassSpecifics.fullPortrait.Asset as Sprite;

        public bool IsDeadOrParalyzed() => CombatantRef.IsDead() || Paralyzed;
    }
}
