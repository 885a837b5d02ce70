/*
 * Asset listing the troops an encounter can spawn, each one an addressable prefab with a selection
 * weight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Field
{
    [CreateAssetMenu(fileName = "TroopData", menuName = "Deathbulge/Troop Data", order = 1)]
    public class TroopData : ScriptableObject
    {
        [System.Serializable]
        public class TroopPrefab
        {
            public AssetReferenceGameObject troopAddr;
            public float weight = 1.0f;
        }
        public List<TroopPrefab> troopData;

        /// <summary>
        /// Unity calls Reset when the asset is created or reset in the editor, which leaves one
        /// entry with weight 1.
        /// </summary>
        private void Reset() {
            troopData = new List<TroopPrefab>() { new TroopPrefab() };
        }
    }
}
