using UnityEngine;
using PixelCrushers.DialogueSystem;
using Core;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Equip Mod to specific character
    /// Usage: EquipMod(name of the mod, gameObjectWithPartyCharacter (e.g. Main), characterIndex)
    /// </summary>
    public class SequencerCommandEquipMod : SequencerCommand
    {

        /// <summary>
        /// The item is looked up by name in the master database. Parameter 2 is passed to Equip as
        /// the character index.
        /// </summary>
        public void Start()
        {
            int characterIndex = GetParameterAsInt(2);
            
            var character = GetSubject(1).gameObject.GetComponent<PartyCharacter>();
            character.Equip(characterIndex, DialogueManager.MasterDatabase.GetItem(GetParameter(0)));
            Stop();
        }

    }

}
