/*
 * Pairs an item with an optional character, a slot index and a frame icon child name. A new
 * instance has no character, slot -1 and an empty child name, and starts active.
 */
using PixelCrushers;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

namespace Core
{
    public class OutputItem
    {
        public Item item;
        public PartyCharacter character;
        public int slotIndex;

        public string frameIconChildName;

        public bool active;


        public OutputItem(Item i)
        {
            this.item = i;
            this.character = null;
            slotIndex = -1;

            this.frameIconChildName = "";


            this.active = true;
        }
    }
}
