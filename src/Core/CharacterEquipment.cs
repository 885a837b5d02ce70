/*
 * Serializable holder for a list of equipment slot names, stored as strings.
 */
using System.Collections.Generic;


namespace Core
{
    [System.Serializable]
    public class CharacterEquipment
    {
        public List<string> slots;
    }
}
