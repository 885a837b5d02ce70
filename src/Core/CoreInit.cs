/*
 * On Start, initialises the inventory and the party, then each character in allChars. Only after
 * that does it join the starting character and initialise the global play timer.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.DialogueEditor;
using PixelCrushers.DialogueSystem.UnityGUI;

namespace Core

{
    public class CoreInit : MonoBehaviour
    {
        public Party party;
        public Inventory inventory; 

        void Start()
        {
            this.inventory.Init();
            this.party.Init();
            foreach (PartyCharacter ch in party.allChars)
            {
                ch.Init();
            }

            this.party.JoinStartingChar();

            CommonObjects.GetGlobal().playTimer.Init();
        }
    }
}
