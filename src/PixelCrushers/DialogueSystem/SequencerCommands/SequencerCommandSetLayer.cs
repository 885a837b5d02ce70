using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> 
    /// This command will set physics/render order layer of a subject and its children subjects ( useful for objects with multiple renderers ).
    /// Usage: SetLayer(subject, physicsLayer, renderLayer) 
    /// Physics layer: Background, Default, Wall, Entity, Player, Foreground
    /// Render layer: Background, Default, Wall, Entity, Pillar, Player, Foreground
    /// Be aware that sorting ( render order/layer ) mostly works for sprite renderer. 
    /// For particle system, please use Particle System Renderer object with Sort Mode = Cumstom Axis.
    /// </summary> 
    public class SequencerCommandSetLayer : SequencerCommand
    {

        public void Start()
        {
            Transform subject = GetSubject(0);
            // A missing subject is skipped silently, and the command still stops.
            if(subject != null)
            {
                var physicsLayerStr = GetParameter(1);
                var renderLayerStr = GetParameter(2);

                // Both names apply to the subject and all of its children. Physics layer and
                // sorting layer are set independently, each from its own list above.
                GameObjectHelper.SetLayerChildren(subject.gameObject, physicsLayerStr);
                GameObjectHelper.SetSortingLayerChildren(subject.gameObject, renderLayerStr);
            }
            Stop();
        }

    }

}
