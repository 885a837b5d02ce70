using System.Globalization;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using Pixelplacement; //tweening

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Tween a subject to the end of its spline.
    /// 
    /// Usage: SplineObjectTo(splineTransform, subjectTransform, duration, doEntityShit);
    /// 
    /// Default is SplineObjectTo(<empty>, <empty>, 0, true).
    /// 
    /// Options:
    /// 
    ///     splineTransform: Spline to follow.
    ///     subjectTransform: Transform to move along the spline.
    ///     duration: Duration of the tween.
    ///     true: Call Spline() on entity and StopSpline() when done.
    /// 
    /// </summary>
    public class SequencerCommandSplineObjectTo : SequencerCommand
    {

        private Spline spline;
        private Transform subject;
        private float duration;
        private bool doEntityShit;

        private float endTime;

        public void Start()
        {
            var splineTransform = GetSubject(0);
            subject = GetSubject(1);
            duration = GetParameterAsFloat(2);

            //Check if field entity exist and if we want to call Spline()
            var entity = (subject.GetComponent<global::Field.FieldEntity>());
            // Entity calls happen only when the flag is true (the default) and a FieldEntity
            // exists, so plain transforms can follow a spline too.
            doEntityShit = GetParameterAsBool(3, true) && entity != null;

            if (DialogueDebug.logInfo) Debug.Log(string.Format(CultureInfo.InvariantCulture, "{0}: Sequencer: SplineObjectTo({1}, {2}, {3})", new System.Object[] { DialogueDebug.Prefix, splineTransform, subject, duration }));
            if ((splineTransform == null) && DialogueDebug.logWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: SplineObjectTo() spline '{1}' wasn't found.", new System.Object[] { DialogueDebug.Prefix, GetParameter(0) }));
            if ((subject == null) && DialogueDebug.logWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: SplineObjectTo() subject '{1}' wasn't found.", new System.Object[] { DialogueDebug.Prefix, GetParameter(1) }));
            spline = splineTransform.gameObject.GetComponent<Spline>();
            // endTime is stored, but the command ends from the tween's completion callback. There
            // is no Update.
            endTime = DialogueTime.time + duration;

            // Moves from the spline's start (0) to its end (1) at linear speed over the duration,
            // with no looping.
            var tween = Tween.Spline(spline, subject, 0f, 1f,
                false,
                duration,
                0f, Tween.EaseLinear,
                Tween.LoopType.None,
                null,
                () =>
                {
                    // StopSpline always runs before Stop when entity calls are enabled.
                    if(doEntityShit)
                        entity.StopSpline();
                    Stop();
                },
                true
                );

            // Call Spline() on FieldEntity and set spline tween if subject has fieldEntity component
            if(doEntityShit)
            {
                // The tween is created before Spline() is called, so the entity receives the
                // running tween.
                entity.Spline(spline, tween, false);
                entity.AnimateMoving();
            }


        }

    }

}
