using ArticyEnums;
using Combat.UI;
using Global;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Combat
{
    /// <summary>
    /// Combat stave, on which measures and measure modifiers are placed.
    /// </summary>
    public class Stave : MonoBehaviour
    {
        /// <summary>
        /// Articy slot data including measure effect, measure visual effect, and measure modifier (and items vanilla version of effect if effect was ultimately changed by a modifier)
        /// </summary>
        public class Slot
        {
            public Item effect;
            public Item modifier;
            public StaveAnimation effectAnim;
            public StaveAnimation modifierAnim;

            public Item vanillaEffect;
        }

        [SerializeField]
        private RectTransform staveMarker;
        [SerializeField]
        private List<GameObject> selectionEffects;
        [SerializeField]
        private Transform barEffectParent;
        [SerializeField]
        [Tooltip("Set to -1 to mirror the bar effects, 1 keeps it normal.")]
        private float barEffectXScale;
        [Tooltip("Which team/side this stave belongs to.")]
        public TeamLuke team;
        
        public Stave otherStave;
        public List<RectTransform> stavePositions;
        public List<RectTransform> staveCenterPositions;

        private List<Slot> staveMeasures;
        private Slot barEffect;

        // Reference
        private CombatMain main;

        // Keep track of current stave bar
        private int markerPosition;

        // Reference to Clear item since we use that a lot here
        private Item barClearEffect;
        private Item clearEffect;
        private Item clearModifier;

        // Prealloc lists to avoid repeated allocs
        private List<bool> paralyzedPerCharPrealloc;

        /// <summary>
        /// Every slot starts as the Clear effect and Clear modifier, so IsMeasureClear,
        /// IsModifierClear and AllClear compare ids against these items. Slots never hold null once
        /// Start has run.
        /// </summary>
        private void Start()
        {
            barClearEffect = DialogueManager.MasterDatabase.GetItem("[Bar Effect] Clear");
            clearEffect = DialogueManager.MasterDatabase.GetItem("[Measure Effect] Clear");
            clearModifier = DialogueManager.MasterDatabase.GetItem("[Modifier] Clear");

            // Fill each measure with the empty/clear animation.
            staveMeasures = new List<Slot> {
                new Slot{ effect = clearEffect, vanillaEffect = clearEffect, modifier = clearModifier,
                    effectAnim = null, modifierAnim = null},

                new Slot{ effect = clearEffect, vanillaEffect = clearEffect, modifier = clearModifier,
                effectAnim = null, modifierAnim = null},

                new Slot{ effect = clearEffect, vanillaEffect = clearEffect, modifier = clearModifier,
                effectAnim = null, modifierAnim = null},

                new Slot{ effect = clearEffect, vanillaEffect = clearEffect, modifier = clearModifier,
                effectAnim = null, modifierAnim = null},
            };

            barEffect = new Slot { effect = barClearEffect, modifier = clearModifier, effectAnim = null, modifierAnim = null };

            main = CommonObjects.GetCombatMain();

            markerPosition = 0;

            // Capacity only. CheckParalyze clears and refills the list with one entry per present
            // character, so the count is set there, not here.
            paralyzedPerCharPrealloc = new List<bool>(CommonObjects.GetParty().allChars.Count);
        }

        /// <summary>
        /// How many measures are present on the stave.
        /// </summary>
        public int MeasureCount()
        {
            return staveMeasures.Count;
        }

        /// <summary>
        /// Retrieve measure at index in the stave.
        /// </summary>
        /// <param name="index">Stave index</param>
        /// <returns>Measure effect</returns>
        public Item GetMeasure(int index)
        {
            return staveMeasures[index].effect;
        }

        /// <summary>
        /// Retrieve current measure queue
        /// </summary>
        public Slot GetCurrentMarkerMeasure()
        {
            return staveMeasures[markerPosition];
        }

        /// <summary>
        /// Retrieve measure modifier in the stave
        /// </summary>
        /// <param name="index">Stave index</param>
        /// <returns>Measure modifier</returns>
        public Item GetModifier(int index)
        {
            return staveMeasures[index].modifier;
        }

        public List<Slot> GetMeasureEffects()
        {
            return staveMeasures;
        }

        /// <summary>
        /// Check whether measure is clear.
        /// </summary>
        /// <param name="index">Stave index</param>
        /// <returns>If measure is clear</returns>
        public bool IsMeasureClear(int index)
        {
            // Clear is detected by id, not by reference, so any item sharing the Clear id counts
            // as empty.
            return GetMeasure(index).id == clearEffect.id;
        }

        /// <summary>
        /// Check whether modifier is clear.
        /// </summary>
        /// <param name="index">Stave index</param>
        /// <returns>If modifier is clear</returns>
        public bool IsModifierClear(int index)
        {
            return GetModifier(index).id == clearModifier.id;
        }

        /// <summary>
        /// Check whether the bar effect is clear.
        /// </summary>
        /// <returns>If bar effect is clear</returns>
        public bool IsBarEffectClear()
        {
            return barEffect.effect.id == barClearEffect.id;
        }

        /// <summary>
        /// Check if every measure and modifier, *and* the bar effect, is clear.
        /// </summary>
        /// <returns>If stave + bar effect is clear</returns>
        public bool AllClear()
        {
            // Modifiers are not checked, so a slot with a Clear effect and a leftover modifier
            // still counts as clear.
            foreach (var measure in staveMeasures)
            {
                if (measure.effect.id != clearEffect.id)
                    return false;
            }
            return barEffect.effect.id == barClearEffect.id;
        }

        /// <summary>
        /// Get the stave's bar effect.
        /// </summary>
        /// <returns>Bar effect</returns>
        public Item GetBarEffect()
        {
            return barEffect.effect;
        }

        /// <summary>
        /// Clean up bar effect visual.
        /// </summary>
        private void ClearBarEffect()
        {
            GameObjectHelper.ClearChildren(barEffectParent.gameObject);
        }

        /// <summary>
        /// Clear slot.
        /// </summary>
        /// <param name="index">Index of slot to clear</param>
        public void ClearMeasure(int index)
        {
            // Only the data is reset. The effect and modifier animation objects are left in place.
            staveMeasures[index].effect = clearEffect;
            staveMeasures[index].modifier = clearModifier;
        }

        private IEnumerator OutroThenClearBarEffect()
        {
            // Assumes a bar effect animation exists. The children are removed only after the
            // "Clear" outro finishes.
            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(barEffect.effectAnim.animator, "Clear");
            ClearBarEffect();
        }

        /// <summary>
        /// Place a measure onto one or more slots on the bar.
        /// </summary>
        /// <param name="interr">Stave interruption data object for this action</param>
        /// <returns>Routine</returns>
        public IEnumerator PlaceStave(StaveInterruption interr)
        {
            var staveAction = interr.staveAction;
            var targetingStyle = staveAction.GetStaveTargetingStyle();
            // This local shadows the barEffect field, so the field is reached through
            // this.barEffect below.
            var barEffect = DialogueManager.MasterDatabase.GetSlot(staveAction, "BarEffect");
            var measureEffect = DialogueManager.MasterDatabase.GetSlot(staveAction, "MeasureEffect");
            var measureModifier = DialogueManager.MasterDatabase.GetSlot(staveAction, "MeasureEffectModifier");
            string staveActionSpecialProperty = staveAction.LookupValue("SpecialProperty");
            if (staveActionSpecialProperty == "Paralyze")
            {
                // Paralyze places the active party character's own paralyze measure instead of the
                // action's measure slot.
                measureEffect = DialogueManager.MasterDatabase.GetSlot(main.party.ActiveChar().articyChar, "ParalyzeEffectSlot");
            }
            else if (staveActionSpecialProperty == "RandomMeasure" || staveActionSpecialProperty == "RandomPositiveMeasure" || staveActionSpecialProperty == "RandomNegativeMeasure")
            {
                // The random properties need innerEffect to be true, so the effect is set to a
                // non-null placeholder here. The real measure is picked for each slot inside the
                // loop.
                measureEffect = clearEffect;
            }

            // If we have a bar effect and it's overridable - we can place it
            if (barEffect != null)
            {
                // A new bar effect replaces the current one only when the current one is
                // Overridable, unless the interruption forces it.
                if (interr.ignoreOverridable || this.barEffect.effect.LookupBool("Overridable"))
                {
                    var animName = barEffect.LookupValue("MeasureAnimation");

                    if (barEffect.LookupValue("SpecialProperty") == "Clear")
                    {
                        yield return OutroThenClearBarEffect();
                    }
                    else
                    {
                        ClearBarEffect();
                    }
                    // The Clear path waits for the outro to finish, so the new effect is
                    // instantiated only after the old one has been removed.
                    var effectHandle = AssetLoader.InstantiateAsync(animName, barEffectParent);
                    yield return effectHandle;
                    this.barEffect.effect = barEffect;
                    this.barEffect.effectAnim = effectHandle.Result.GetComponent<StaveAnimation>();

                    // Flip the visual, if needed.
                    var scale = this.barEffect.effectAnim.gameObject.transform.localScale;
                    // barEffectXScale is -1 or 1. For example, a scale of (2,1,1) on a mirrored
                    // stave becomes (-2,1,1).
                    this.barEffect.effectAnim.gameObject.transform.localScale = new Vector3(scale.x*barEffectXScale, scale.y, scale.z);
                }
            }

            // Place measure or measure modifier on the stave.
            var innerEffect = measureEffect != null;
            var innerModifier = measureModifier != null;
            if (innerEffect || innerModifier)
            {
                // The range is EffectRangeMax unless a positive EffectRangeMin exists. Then it is
                // picked uniformly in [min, max], and Random.Range's int upper bound is exclusive.
                // For example, min 1 and max 3 gives 1, 2 or 3.
                int range = staveAction.LookupInt("EffectRangeMax");
                var min = staveAction.LookupInt("EffectRangeMin");
                if (min > 0)
                {
                    range = UnityEngine.Random.Range(min, range + 1);
                }

                if (targetingStyle == StaveTargetingStyle.Multiply)
                {
                    // Multiply scales by the target count. For example, a range of 2 on 3 targets
                    // covers 6 slots. This wraps around the 4 slots, so some slots get hit more
                    // than once.
                    range *= interr.targetCount;
                }

                var polarityApp = (EffectPolarity)staveAction.LookupInt("PolarityApplication");
                // With no modifier, the behavior defaults to Lock. This is what triggers the enemy
                // key sequence after placement.
                var newModBehavior = innerModifier ? measureModifier.GetModBehavior() : ModBehavior.Lock;

                var measureStaveIndices = new List<int>();
                var modifierStaveIndices = new List<int>();
                int staveIndex = markerPosition;
                // Remembers the starting slot, because SetMarker moves markerPosition during the
                // loop. The lock visual is aimed at this first slot.
                int oldStaveIndex = staveIndex;
                for (int rangeIndex = 0; rangeIndex < range; ++rangeIndex)
                {
                    if (staveActionSpecialProperty == "RandomMeasure")
                    {
                        measureEffect = CommonObjects.GetInventory().GetRandomMeasureEffect();
                    }
                    else if (staveActionSpecialProperty == "RandomPositiveMeasure")
                    {
                        measureEffect = CommonObjects.GetInventory().GetRandomPositiveMeasureEffect();
                    }
                    else if (staveActionSpecialProperty == "RandomNegativeMeasure")
                    {
                        measureEffect = CommonObjects.GetInventory().GetRandomNegativeMeasureEffect();
                    }

                    var previousPolarity = (EffectPolarity)staveMeasures[staveIndex].effect.GetPolarity();
                    var previousMod = staveMeasures[staveIndex].modifier.GetModBehavior();

                    // A modifier alone only applies to a slot that already holds a real effect. A
                    // new effect always applies.
                    bool applyChange = (innerEffect || (innerModifier && staveMeasures[staveIndex].effect.id != this.clearEffect.id));

                    if(applyChange)
                    {
                        // A polarity filter skips slots whose current polarity differs, but
                        // staveIndex still advances, so skipped slots still use up range.
                        if (polarityApp == EffectPolarity.None || polarityApp == previousPolarity)
                        {
                            // new position for stave's title. NOT the stave itself
                            SetMarker((staveIndex + 1) % staveMeasures.Count);

                            // A new non-lock placement on a locked slot plays the lock's Clear and
                            // removes it. The slot itself stays untouched this time, because
                            // previousMod was captured before the removal.
                            if (previousMod == ModBehavior.Lock && newModBehavior != ModBehavior.Lock)
                            {
                                if (newModBehavior != ModBehavior.Lock || innerEffect)
                                {
                                    yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(staveMeasures[staveIndex].modifierAnim.GetComponent<Animator>(), "Clear");

                                    // clear the lock; the locked slot skips adding new effects/lock below
                                    staveMeasures[staveIndex].modifier = clearModifier;
                                }
                            }

                            // apply new Lock or MeasureEffect/Modifier
                            if (previousMod != ModBehavior.Lock)
                            {
                                if (innerEffect)
                                {
                                    var measureEffectsList = DialogueManager.MasterDatabase.GetStrip(staveAction.Name, "MeasureEffectsStrip");
                                    if (measureEffectsList.Count > 0) // random measure from the action. used for stuff like Cleanse,to pick between drenched and parching.
                                    {
                                        measureEffect = measureEffectsList[UnityEngine.Random.Range(0, measureEffectsList.Count)];
                                    }
                                    staveMeasures[staveIndex].vanillaEffect = measureEffect;
                                    staveMeasures[staveIndex].effect = measureEffect;
                                    // The modifier is reset, but vanillaEffect is updated first,
                                    // so a later modifier rebuilds from this new base.
                                    staveMeasures[staveIndex].modifier = clearModifier; // Each time new measure applled, clear existing modifier
                                    ApplySpecialMeasureEffects(measureEffect);
                                    measureStaveIndices.Add(staveIndex);
                                }
                                if (innerModifier)
                                {
                                    staveMeasures[staveIndex].modifier = measureModifier;
                                    // changes effect on this slot 
                                    staveMeasures[staveIndex].effect = staveMeasures[staveIndex].vanillaEffect;
                                    Item empowerSlot = DialogueManager.MasterDatabase.GetSlot(staveMeasures[staveIndex].vanillaEffect, "EmpoweredEffect");
                                    Item invertSlot = DialogueManager.MasterDatabase.GetSlot(staveMeasures[staveIndex].vanillaEffect, "InvertedEffect");
                                    if (newModBehavior == ModBehavior.Empower && empowerSlot != null)
                                    {
                                        staveMeasures[staveIndex].effect = empowerSlot;
                                    }
                                    else if (newModBehavior == ModBehavior.Invert && invertSlot != null)
                                    {
                                        staveMeasures[staveIndex].effect = invertSlot;
                                    }
                                    modifierStaveIndices.Add(staveIndex);
                                }
                            }
                        }
                    }

                    // Wraps around the 4 slots, whether or not anything was placed.
                    staveIndex = (staveIndex + 1) % staveMeasures.Count;
                }

                if (innerEffect)
                {
                    for (int rangeIndex = 0; rangeIndex < measureStaveIndices.Count; ++rangeIndex)
                    {
                        var index = measureStaveIndices[rangeIndex];
                        var measure = staveMeasures[index].effect;
                        var animName = measure.LookupValue("MeasureAnimation");
                        bool flip = measure.LookupBool("HorizontalFlipEnemy") && (team == TeamLuke.Enemy);
                        // All but the last animation run in parallel. Only the last is awaited, so
                        // earlier spawns may still be finishing when the routine moves on.
                        if (rangeIndex < measureStaveIndices.Count - 1)
                        {
                            StartCoroutine(WaitForStaveEffectAppear(animName, index, true, flip));
                        }
                        else
                        {
                            yield return WaitForStaveEffectAppear(animName, index, true, flip); // Wait for the last effect spawn to finish before continuing
                        }
                    }
                }

                if (innerModifier)
                {
                    for (int rangeIndex = 0; rangeIndex < modifierStaveIndices.Count; ++rangeIndex)
                    {
                        var index = modifierStaveIndices[rangeIndex];
                        var animName = measureModifier.LookupValue("MeasureAnimation");
                        bool flip = measureModifier.LookupBool("HorizontalFlipEnemy") && (team == TeamLuke.Enemy);
                        if (rangeIndex < modifierStaveIndices.Count - 1)
                        {
                            StartCoroutine(WaitForStaveEffectAppear(animName, index, false, flip));
                        }
                        else
                        {
                            yield return WaitForStaveEffectAppear(animName, index, false, flip); // Wait for the last modifier spawn to finish before continuing
                        }
                    }

                    // now that we've got our measure effects setup as well as our modifiers displayed, 
                    // loop each stave again to make sure that they match. Display error on each mismatch.
                    for (int rangeIndex = 0; rangeIndex < modifierStaveIndices.Count; ++rangeIndex)
                    {
                        var index = modifierStaveIndices[rangeIndex];
                        // When the action places both effect and modifier, the check uses the
                        // action's effect. Otherwise it uses the slot's current effect, which may
                        // already be the empowered or inverted variant.
                        var empowerSlot = (innerEffect && innerModifier) ? DialogueManager.MasterDatabase.GetSlot(measureEffect, "EmpoweredEffect") :
                            DialogueManager.MasterDatabase.GetSlot(staveMeasures[index].effect, "EmpoweredEffect");
                        var invertSlot = (innerEffect && innerModifier) ? DialogueManager.MasterDatabase.GetSlot(measureEffect, "InvertedEffect") :
                            DialogueManager.MasterDatabase.GetSlot(staveMeasures[index].effect, "InvertedEffect");
                        // A modifier with no matching variant is removed and plays "Error". The
                        // slot effect has already fallen back to vanillaEffect above.
                        if ((newModBehavior == ModBehavior.Empower && empowerSlot == null)
                            || (newModBehavior == ModBehavior.Invert && invertSlot == null))
                        {
                            staveMeasures[index].modifier = clearModifier;
                            if (rangeIndex < modifierStaveIndices.Count - 1)
                            {
                                StartCoroutine(AnimatorHelper.PlayAnimationAndWaitUntilEnd(staveMeasures[index].modifierAnim.GetComponent<Animator>(), "Error"));
                            }
                            else
                            {
                                yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(staveMeasures[index].modifierAnim.GetComponent<Animator>(), "Error");
                            }
                        }
                    }
                }                

                if (newModBehavior == ModBehavior.Lock)
                {
                    // Special enemy lock code
                    var enemy = interr.performer.GetComponent<Enemy>();
                    if(enemy != null)
                    {
                        enemy.EnableKey(true);

                        // Set the "lockDestination" position to the center of the relevant stave rect
                        main.ui.keyUI.anchoredPosition = MathHelper.WorldToCanvas(main.ui.cam, main.ui.canvas, enemy.keySprite.position);
                        // Sends the enemy key toward the center of the first slot. The 1.75s wait
                        // covers the key's travel.
                        main.ui.lockDestination.position = staveCenterPositions[oldStaveIndex].position;
                        yield return new WaitForSeconds(Consts.Combat.PostLockWaitTime);
                    }
                }
            }
            if (main.GameOverCheck())
            {
                main.GameOver();
                yield break;
            }
        }

        /// <summary>
        /// Reposition the stave's title after a new measure was placed.
        /// </summary>
        /// <param name="marker">Index of location for title.</param>
        private void SetMarker(int marker)
        {
            markerPosition = marker;
            staveMarker.position = stavePositions[markerPosition].position;
        }

        /// <summary>
        /// "Do stuff" for a specific/special set of measures.
        /// Right now this just checks for paralyze, and updates the pet if a pet measure is placed.
        /// </summary>
        private void ApplySpecialMeasureEffects(Item newEffect)
        {
            if(team == TeamLuke.Player)
            {
                CheckPetSummon(newEffect);
                CheckParalyze();
            }
        }

        /// <summary>
        /// Check for the paralyze status on measures on the player side, and call methods to set/clear paralyze depending on if it's present.
        /// </summary>
        private void CheckParalyze()
        {
            var presentChars = main.targeting.GetPresentChars();

            paralyzedPerCharPrealloc.Clear();
            foreach(var _ in presentChars)
            {
                paralyzedPerCharPrealloc.Add(false);
            }

            // Check each measure for the paralyzeEffectSlot corresponding to each party member
            foreach (var measure in staveMeasures)
            {
                for (int i = 0; i < presentChars.Count; ++i)
                {
                    // A slot marks at most one character, because of the break, even if several
                    // characters share the same paralyze measure.
                    var paralyzeEffectSlot = DialogueManager.MasterDatabase.GetSlot(presentChars[i].PartyChar.articyChar, "ParalyzeEffectSlot");

                    // The relevant party member has a paralyze measure on their slot, and it's on the bar => mark the bool.
                    if (paralyzeEffectSlot != null && paralyzeEffectSlot.id == measure.effect.id)
                    {
                        paralyzedPerCharPrealloc[i] = true;
                        break;
                    }
                }
            }

            // Set the paralyze status of the party member
            for(int i = 0; i < paralyzedPerCharPrealloc.Count; ++i)
            {
                presentChars[i].Paralyze(paralyzedPerCharPrealloc[i]);
            }
        }

        /// <summary>
        /// Check for the petslot in the placed measure, and summon/update the loaded pet if present.
        /// </summary>
        /// <param name="measureEffect">Placed euphoric measure</param>
        private void CheckPetSummon(Item measureEffect)
        {
            var petSlot = DialogueManager.MasterDatabase.GetSlot(measureEffect, "PetSlot");
            // Summons only when the placed measure has a pet that differs from the current one.
            // Re-placing the same pet is a no-op.
            var setNewPetOverride = petSlot != null && (main.pets.currentPet == null || main.pets.currentPet.articyItem.id != petSlot.id);
            if (setNewPetOverride)
            {
                main.pets.SummonPet(petSlot);
            }

            var count = 0;

            // Search for pet slots on the bar
            for (int i = 0; i < staveMeasures.Count; ++i)
            {
                var petSummonSlot = DialogueManager.MasterDatabase.GetSlot(staveMeasures[i].effect, "PetSlot");
                if (petSummonSlot != null)
                {
                    count++;
                    // Pet visuals on the bar are refreshed only when a new pet was summoned.
                    if (setNewPetOverride && staveMeasures[i].effectAnim != null && staveMeasures[i].effectAnim.isPet)
                    {
                        staveMeasures[i].effectAnim.SetAddOnSprite(main.pets.currentPet.petIndex);
                    }
                }
            }
            // No euphoric effects on the bar, clear pet
            if (count <= 0 && main.pets.currentPet != null)
            {
                main.pets.ClearPet();
            }
        }

        /// <summary>
        /// Prepare nth stave bar components for measure placement.
        /// </summary>
        /// <param name="amount">The amount of measures that will be placed</param>
        public void ShowSelectionEffects(int amount)
        {
            // Highlights `amount` slots starting at the marker and wrapping. An amount above 4
            // revisits the same slots.
            int pos = markerPosition;
            for (int i = 0; i < amount; ++i)
            {
                selectionEffects[pos].SetActive(true);
                pos = (pos + 1) % staveMeasures.Count;
            }
        }

        /// <summary>
        /// Clear out stave bar components after measure placement.
        /// </summary>
        public void ClearSelectionEffects()
        {
            foreach (GameObject g in selectionEffects)
                g.SetActive(false);
        }

        /// <summary>
        /// Add a measure effect or measure modifier to the stave.
        /// </summary>
        /// <param name="staveEffectName">Effect/modifier visual</param>
        /// <param name="staveIndex">Stave slot to place in</param>
        /// <param name="effect">If this is a measure effect or a modifier</param>
        /// <param name="flip">Horizontally flip the visual</param>
        /// <returns>Routine</returns>
        private IEnumerator WaitForStaveEffectAppear(string staveEffectName, int staveIndex, bool effect, bool flip)
        {
            var staveAnimationPrefabHandle = AssetLoader.LoadAssetAsync<GameObject>(staveEffectName);
            yield return staveAnimationPrefabHandle;

            var effectClone = Instantiate(staveAnimationPrefabHandle.Result, stavePositions[staveIndex].transform.parent);
            if (effectClone != null)
            {
                // The handle is kept on the clone, presumably so the AddressableInstance component
                // can release the loaded prefab with it.
                Logging.GetComponent<AddressableInstance>(effectClone).PrefabHandle = staveAnimationPrefabHandle;
                effectClone.GetComponent<RectTransform>().position = stavePositions[staveIndex].position;
                var staveAnim = Logging.GetComponent<StaveAnimation>(effectClone.gameObject);
                staveAnim.FlipEffectImage(flip);
            }
            yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(effectClone.GetComponent<Animator>(), "Enter");

            if (effect)
            {
                // A new effect replaces both the old effect and modifier visuals, matching the
                // data reset in PlaceStave. A modifier replaces only the modifier visual.
                GameObjectHelper.DestroyGameObjectIfNotNull(staveMeasures[staveIndex].effectAnim);
                GameObjectHelper.DestroyGameObjectIfNotNull(staveMeasures[staveIndex].modifierAnim);
                staveMeasures[staveIndex].effectAnim = effectClone.GetComponent<StaveAnimation>();
            }
            else
            {
                GameObjectHelper.DestroyGameObjectIfNotNull(staveMeasures[staveIndex].modifierAnim);
                staveMeasures[staveIndex].modifierAnim = effectClone.GetComponent<StaveAnimation>();
            }
        }

        /// <summary>
        /// Clear all lock modifiers on the stave and play their clear animations.
        /// </summary>
        /// <returns>Routine</returns>
        public IEnumerator ClearAllLocks()
        {
            // The first lock found is animated with a wait, and all the others run in parallel.
            // The routine therefore ends when that first lock's Clear ends.
            int firstLockIndex = -1;

            // Clear locks first
            for (int i = 0; i < staveMeasures.Count; ++i)
            {
                if (staveMeasures[i].modifier.GetModBehavior() == ModBehavior.Lock)
                {
                    if (firstLockIndex >= 0)
                    {
                        StartCoroutine(AnimatorHelper.PlayAnimationAndWaitUntilEnd(staveMeasures[i].modifierAnim.GetComponent<Animator>(), "Clear"));
                    }
                    else
                    {
                        firstLockIndex = i;
                    }
                    staveMeasures[i].modifier = clearModifier;
                }
            }

            // After locks are all cleared, then the below should play / end after the pre-existing lock
            if (firstLockIndex >= 0)
            {
                yield return AnimatorHelper.PlayAnimationAndWaitUntilEnd(staveMeasures[firstLockIndex].modifierAnim.GetComponent<Animator>(), "Clear");
            }
        }
    }
}
