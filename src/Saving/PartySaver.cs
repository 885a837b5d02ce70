/*
 * Saves and restores the Party component on the same object. Money, experience, level, stock,
 * patch slots and playtime are copied field by field. The active party is stored as a list of
 * member names. On load, those names are resolved to PartyCharacter components on children of this
 * transform, and Chars is rebuilt in the saved order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers;

namespace Saving
{
    /// This script handles saving and loading of party, and things related to that.
    [RequireComponent(typeof(Core.Party))]
    public class PartySaver : Saver
    {
        [Serializable]
        public class Data
        {
            public int money;
            public int experience;
            public int nextLevelEXP;
            public int level;
            public int stock;
            public int stockMaximum;
            public int patchSlotAmount;
            public double playTime;
            public List<string> chars;
        }

        public override void ApplyData(string s)
        {
            Core.Party m_party = GetComponent<Core.Party>();
            var data = SaveSystem.Deserialize<Data>(s);

            m_party.money = data.money;
            m_party.experience = data.experience;
            m_party.level = data.level;
            m_party.stock = data.stock;
            m_party.stockMaximum = data.stockMaximum;
            m_party.patchSlotAmount = data.patchSlotAmount;
            m_party.playTime = data.playTime;
            // Chars is cleared first, so members absent from the save leave the party. A name with
            // no matching direct child makes transform.Find return null, and reading gameObject on
            // it throws.
            m_party.Chars.Clear();
            foreach(string ch_name in data.chars)
            {
                Core.PartyCharacter ch = Logging.GetComponent<Core.PartyCharacter>(transform.Find(ch_name).gameObject);
                m_party.Chars.Add(ch);
            }
        }

        public override string RecordData()
        {
            Core.Party m_party = GetComponent<Core.Party>();
            Data data = new Data
            {
                money = m_party.money,
                experience = m_party.experience,
                level = m_party.level,
                stock = m_party.stock,
                stockMaximum = m_party.stockMaximum,
                patchSlotAmount = m_party.patchSlotAmount,
                playTime = m_party.playTime
            };
            // Component.name is the game object's name. It must match the child that ApplyData
            // finds with transform.Find.
            List<string> charNames = m_party.Chars.ConvertAll(ch => ch.name);
            data.chars = charNames;

            return SaveSystem.Serialize(data);
        }
    }
}
