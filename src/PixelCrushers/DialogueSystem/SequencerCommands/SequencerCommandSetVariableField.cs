using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> 
    /// This command sets a variable to the value of a field of a given Dialogue System database.
    /// Usage: setVariableField('variableName', 'itemName', 'field') 
    ///        sets variableName to the value of that field in the Dialogue System database.
    /// Example: SetVariableField(ItemVariableToCheck, $CurrentShop, Price)
    /// Default is 'SetVariableField(<blank>, <blank>, PriceOrFineOrEtc)'
    /// This sequencer command must precede instantiating a DialogueSystem prefab that points to the variableName. For example, InventoryManager sets the 'itemToCheck' to 'ItemName'. Thus any Item interactions that use 'itemToCheck' will instead use the master database's Item Name field.
    /// Core Must Haves:
    /// - Set 'databasePath' on main DialogueSystem object.
    /// - CopyLuaValue sequencer calls must follow SetVariableField calls in interactions.
    /// </summary> 
    public class SequencerCommandSetVariableField : SequencerCommand
    {

        /// <summary>
        /// Runs in Awake, so the variable is set before Start runs on objects created in the same
        /// frame.
        /// </summary>
        public void Awake()
        {
            var luaVariableName = GetParameter(0);
            var newValueItemName = GetParameter(1);
            var lookupFieldName = GetParameter(2);

            var item = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetItem(newValueItemName);
            object value = ""; 
            // The field's declared type decides the Lua type: Number is stored as an int, Boolean
            // as a bool, and anything else as the raw text. The item and the field title must both
            // exist in the master database.
            switch(item.fields.Find(f=>f.title == lookupFieldName).type)
            {
                case FieldType.Number:
                    value = item.LookupInt(lookupFieldName);
                    break;
                case FieldType.Boolean:
                    value = item.LookupBool(lookupFieldName);
                    break;
                case FieldType.Text:
                default:
                    value = item.LookupValue(lookupFieldName);
                    break;
            }
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable(luaVariableName, value);
            Stop();
        }

    }

}
