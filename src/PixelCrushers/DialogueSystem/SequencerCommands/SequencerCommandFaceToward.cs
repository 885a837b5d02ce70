using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command moves the speaker to face the subject.  
    /// Usage: FaceToward(gameObjectWithFieldEntity, faceThisTransform) For example FaceToward(Main, Cindy)
    /// </summary> 
    public class SequencerCommandFaceToward : SequencerCommand
    {

        public void Start()
        {
            Transform fieldEntityObj = GetSubject(0);
            Transform toThisTransformObj = GetSubject(1);

            // Both transforms must exist and be active in the hierarchy, or only an error is
            // logged. The command stops either way, so a missing actor never stalls the sequence.
            if(fieldEntityObj != null && fieldEntityObj.gameObject.activeInHierarchy
                && toThisTransformObj != null && toThisTransformObj.gameObject.activeInHierarchy)
                fieldEntityObj.gameObject.GetComponent<global::Field.FieldEntity>().FaceToward(toThisTransformObj.transform);
            else
                Debug.LogError("FaceToward: object not found or inactive.");

            Stop();
        }

    }

}
