using System;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers;
using Combat;

namespace Saving
{
    /// This script handles saving and loading of a PartyCharacter.
    [RequireComponent(typeof(Core.PartyCharacter))]
    public class PartyCharacterSaver : Saver
    {
        #region Data
        /// <summary>
        /// Equipment is kept as lists of names, and life and hype as current values.
        /// </summary>
        [Serializable]
        public class Data
        {
            public float CurrentLife;
            public float CurrentHype;
            public List<string> EquippedMods;
            public List<string> EquippedPatches;
        }
        #endregion

        /// <summary>
        /// Apply saved data to this object.
        /// </summary>
        /// <param name="s">Data to apply, in string format.</param>
        public override void ApplyData(string s)
        {
            // Stats are recomputed first and the saved data is applied after, so the saved values
            // come last.
            Core.PartyCharacter m_char = GetComponent<Core.PartyCharacter>();
            var data = SaveSystem.Deserialize<PartyCharacterSaver.Data>(s);
            m_char.RecomputeStats(null);
            m_char.ApplyData(data);
        }

        /// <summary>
        /// Gathers the current data for what needs to be saved.
        /// </summary>
        /// <returns>The data that will be saved, in string format.</returns>
        public override string RecordData()
        {
            // ApplyData deserializes this string as PartySaver.Data's sibling type
            // PartyCharacterSaver.Data, so the two shapes must stay compatible.
            return SaveSystem.Serialize(GetComponent<Core.PartyCharacter>().RecordData());
        }
    }
}
