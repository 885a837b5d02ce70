using UnityEngine;
using PixelCrushers.DialogueSystem; //movement

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command sets a variable to an object's *name*
    /// Usage: setVariableObject('variableName', <objectToEvaluate>)
    /// Sets variable name to an object's name.
    /// Example: SetVariableObject(healable, Cindy)
    /// Default is 'SetVariableObject(<variableNameToUse>, <subject>)'
    /// Core Must Haves:
    /// - Set 'databasePath' on main DialogueSystem object.
    /// - CopyLuaValue sequencer calls must follow SetVariableObject calls in interactions.
    /// </summary> 
    public class SequencerCommandSetVariableObject : SequencerCommand
    {

        /// <summary>
        /// Runs in Awake so the variable is set early. Only the subject's GameObject name is
        /// stored, e.g. Cindy, not a reference. Subject 1 must resolve.
        /// </summary>
        public void Awake()
        {
            var luaVariableNameToSet = GetParameter(0);

            var nextKeyValue = GetSubject(1).name;
            DialogueLua.SetVariable(luaVariableNameToSet, nextKeyValue);

            Stop();
        }

    }

}
