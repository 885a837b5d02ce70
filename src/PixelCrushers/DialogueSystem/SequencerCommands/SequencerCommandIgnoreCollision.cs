using UnityEngine;
using PixelCrushers.DialogueSystem;
using Field;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command toggles collision between two subjects (usually main and other objects).  
    /// Usage: IgnoreCollision(subject1, subject2, optionalIgnore).  
    /// If optionalIgnore is false, collision remains or is enabled.  
    /// Otherwise (also when not present) collision is ignored (disabled).
    /// </summary> 
    public class SequencerCommandIgnoreCollision : SequencerCommand
    {

        public void Start()
        {
            // A missing subject falls back to the field player's collision object, so
            // IgnoreCollision(Foo) pairs Foo with the player.
            var main = CommonObjects.GetFieldPlayer().collision.transform;
            var collider1 = GetSubject(0, main).gameObject.GetComponent<Collider2D>();
            var collider2 = GetSubject(1, main).gameObject.GetComponent<Collider2D>();
            // Ignore defaults to true. Pass false to restore collision.
            var ignore = GetParameterAsBool(2, true);
            PhysicsPersist.IgnoreCollision(collider1, collider2, ignore);
            Stop();
        }

    }

}
