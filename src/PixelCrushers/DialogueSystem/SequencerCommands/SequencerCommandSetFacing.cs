using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command sets the facing of a field entity subject to a rotation angle. 
    /// Usage: SetFacing(fieldEntity, rotationAmount) 
    /// rotationAmount is (0-360). 
    /// Be careful for the rotation angle. 0 is up, 90 is right, 180 is down, 270 is left. 
    /// If basic 4-way movement, left is 270. 
    /// If 8-way movement, left is 315.
    /// </summary> 
    public class SequencerCommandSetFacing : SequencerCommand
    {

        public void Start()
        {
            Transform fieldEntityObj = GetSubject(0);
            // A missing subject is skipped silently. The angle goes to SetFacing as given, e.g. 90
            // faces right.
            if(fieldEntityObj != null)
                fieldEntityObj.gameObject.GetComponent<global::Field.FieldEntity>().SetFacing(GetParameterAsFloat(1));
            Stop();
        }

    }

}
