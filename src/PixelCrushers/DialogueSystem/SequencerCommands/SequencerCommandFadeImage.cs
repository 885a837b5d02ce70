/*
 * Sequencer command that optionally recolors a UI Image, then starts a fade from its current alpha
 * to a target alpha and ends at once, leaving the fade helper to run the fade.
 */
using Global;
using Global.UI;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Fade an Image's color.
    /// Usage: FadeImage(gameObjectWithImage, targetAlpha, delaySeconds, durationSeconds, colorString).
    /// Default is 'FadeImage(Main, 0, 0, 0.5, <blank>)'.
    /// Delay and duration are optional.
    /// </summary>
    public class SequencerCommandFadeImage : SequencerCommand
    {
        public void Start()
        {
            var subjectTransform = GetSubject(0);
            var targetAlpha = GetParameterAsFloat(1, 0f);
            var delaySeconds = GetParameterAsFloat(2, 0f);
            var durationSeconds = GetParameterAsFloat(3, 0.5f);
            var colorString = GetParameter(4, "");
            if (subjectTransform != null)
            {
                var image = subjectTransform.gameObject.GetComponent<UnityEngine.UI.Image>();
                // The color is set before image.color.a is read below, so the fade starts from the
                // alpha after recoloring.
                if (!string.IsNullOrEmpty(colorString))
                    UIHelper.SetImageColor(image, MathHelper.ToColor(colorString));
                UIHelper.FadeImage(image, image.color.a, targetAlpha, durationSeconds, delaySeconds);
            }
            // Stop runs whether or not the subject was found; a missing subject just skips the
            // fade.
            Stop();
        }

    }

}
