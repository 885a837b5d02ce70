/*
 * Holds an encounter's troop choices, background and audio settings. PrimeEncounter writes the
 * music and sound settings into the Encounter.* dialogue variables. StartCombat picks one troop
 * address at random by weight and hands it, the background and this object's parent to the combat
 * bridge.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.AddressableAssets;

namespace Field
{
    public class FieldEnemyEncounter : MonoBehaviour
    {
        [Tooltip("If the enemy should be deactivated after battle is won.")]
        public bool deactivateOnDeath = true;
        public TroopData troopData;
        public AssetReferenceGameObject backgroundPrefabAddr;

        [SerializeField]
        private string musicPlayer;
        [SerializeField]
        private string musicTrack;
        [SerializeField]
        private string victoryTrack;
        [SerializeField]
        private string encounterSoundEffect;
        [SerializeField]
        private bool bypassMusicPause;

        public void PrimeEncounter()
        {
            DialogueLua.SetVariable("Encounter.MusicPlayer", musicPlayer);
            DialogueLua.SetVariable("Encounter.MusicTrack", musicTrack);
            DialogueLua.SetVariable("Encounter.MusicVictory", victoryTrack);
            DialogueLua.SetVariable("Encounter.Sfx", encounterSoundEffect);
            DialogueLua.SetVariable("Encounter.BypassMusicPause", bypassMusicPause);
        }

        public void StartCombat() {
            // Each troop entry becomes a (weight, address) pair, the form
            // MathHelper.SelectRandomWithWeights takes.
            var probMap = troopData.troopData.ConvertAll(new System.Converter<TroopData.TroopPrefab, Pair<float, AssetReferenceGameObject>>(
                (TroopData.TroopPrefab data) => {
                    return new Pair<float, AssetReferenceGameObject>(data.weight, data.troopAddr);
                }));
            var troopPrefab = MathHelper.SelectRandomWithWeights(probMap);
            // Needs a parent transform; the parent object, not this one, is what gets passed to
            // StartCombat.
            CommonObjects.GetFieldCombatBridge().StartCombat(transform.parent.gameObject, troopPrefab, backgroundPrefabAddr);
        }
    }
}
