using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary> /// This command will set CanvasGroup on the gameObject to an alpha value. 
    /// Usage: SetCanvasGroupAlpha(gameObject, alphaValue) 
    /// Default is alpha = 0
    /// </summary> 
    public class SequencerCommandSetCanvasGroupAlpha : SequencerCommand
    {

        public void Start()
        {
            var canvasGroup = GetSubject(0).gameObject.GetComponent<CanvasGroup>();
            // Set instantly, with no fade. An omitted value makes the group fully transparent.
            canvasGroup.alpha = GetParameterAsFloat(1, 0f);

            Stop();
        }

    }

}
