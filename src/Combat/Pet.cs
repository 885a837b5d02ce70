/*
 * Pet combatant that acts from the player's stave. RecomputeStats rebuilds its stat layers each
 * time it is called.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Combat
{
    [RequireComponent(typeof(WorldCombatant))]
    public class Pet : MonoBehaviour
    {
        [System.NonSerialized]
        public Item articyItem;
        public Sprite stavePortrait;

        [Tooltip("0-100")]
        public float staveOffset;


        [Tooltip("This should line up with the Add-On Sprites list in the Stave Animation component for each pet measure effect")]
        public int petIndex;


        /// <summary>
        /// Cached on Awake; the pet's action bar and combatant are reached through it.
        /// </summary>
        public WorldCombatant WorldComb { get; private set; }


        private void Awake()
        {
            WorldComb = GetComponent<WorldCombatant>();
            WorldComb.selfStave = CommonObjects.GetCombatMain().playerStave;
        }


        public void RecomputeStats()
        {
            // Layers are rebuilt from scratch in this order: the stave's bar effect, the current
            // measure, and the pet bonus only when that measure has a PetSlot. The damage
            // calculator then recomputes the current values.
            WorldComb.CombatantRef.ResetStatsLayers();

            Core.StatsCache cache = CommonObjects.GetParty().statsCache;
            Core.Stats barStats = cache.LoadFromItem(WorldComb.actionBar.StaveRef.GetBarEffect());
            WorldComb.CombatantRef.AddStatsLayer(barStats);

            Item currentMeasure = WorldComb.actionBar.GetCurrentMeasure();
            Core.Stats measureStats = cache.LoadFromItem(currentMeasure);
            WorldComb.CombatantRef.AddStatsLayer(measureStats);

            // Only add pet bonus if the pet slot is set to true
            if (DialogueManager.MasterDatabase.GetSlot(currentMeasure, "PetSlot") != null)
            {
                Core.Stats petBonus = cache.LoadFromItem(CommonObjects.GetCombatMain().pets.petBonus); // We conveniently have the bonus stored here
                WorldComb.CombatantRef.AddStatsLayer(petBonus);
            }

            CommonObjects.GetDamageCalc().RecomputeCurrent(WorldComb.CombatantRef);
        }
    }
}
