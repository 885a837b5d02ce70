/*
 * Rebuilds the party from scratch with the first index+1 characters of allChars, so index 0 gives
 * one member and index 2 gives three.
 */
using UnityEngine;
using System.Linq;

namespace DevMenu

{
    public class DevPartyButton : MonoBehaviour
    {
        public int index;
        
        public void SetParty()
        {
            var party = CommonObjects.GetParty();
            party.Chars.Clear();

            for (var i = 0; i <= index; i++)
            {
                party.Join(party.allChars[i].CodeName);
            }
        }
    }
}
