/*
 * Sequencer command that moves one transform to another's position and rotation, over a given
 * duration or one derived from a named speed and the 2D distance. Start resolves both transforms
 * and the duration, records the starting pose, points the FieldEntity's animation toward the
 * target and disables that entity. Update interpolates linearly each frame until the end time.
 * OnDestroy snaps the subject onto the target and re-enables the entity. Positions and rotations
 * go through a Rigidbody when the subject has one.
 */
using System.Globalization;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// This command moves one transform to the (global) position and rotation of another transform at a
    /// constant linear speed.
    ///
    /// Usage: MoveObjectTo(targetTransform, subjectTransform, duration, namedSpeedOptional);
    /// 
    /// Options:
    /// 
    ///     targetTransform: Transform to move to.
    ///     subjectTransform: Transform to move.
    ///     duration: Duration of the move.
    ///     namedSpeedOptional: If present, use that named speed instead of the duration.
    /// 
    /// </summary>
    public class SequencerCommandMoveObjectTo : SequencerCommand
    {

        /// <summary>
        /// Moves whose duration or distance is 0.05 or less are not interpolated; they stop at once
        /// and OnDestroy places the subject on the target.
        /// </summary>
        private const float SmoothMoveCutoff = 0.05f;

        private Transform target;
        private Transform subject;
        private Rigidbody subjectRigidbody;
        private float duration;
        private float startTime;
        private float endTime;
        private Vector3 originalPosition;
        private Quaternion originalRotation;
        private global::Field.FieldEntity entity;

        /// <summary>
        /// Direction from subject to target, captured once in Start and reused every frame for the
        /// facing animation even if the target moves.
        /// </summary>
        private Vector2 delta;

        public void Start()
        {
            target = GetSubject(0);
            subject = GetSubject(1);
            duration = GetParameterAsFloat(2);
            var nameOptional = GetParameter(3, "");

            // Vector2.Distance drops z, so only the x and y separation counts; with either
            // transform missing the distance is 0.
            var distance = (target == null || subject == null) ? 0f : Vector2.Distance(target.position, subject.position);

            // Get named speed if name is defined
            if (!string.IsNullOrEmpty(nameOptional))
            {
                var speed = CommonObjects.GetFieldMain().GetNamedSpeed(nameOptional);
                // A named speed replaces the given duration: for example, distance 4 at speed 2
                // gives 2 seconds.
                duration = distance / speed;
            }

            if (DialogueLua.GetVariable("Common.SkippingCutscene").AsBool)
                duration = 0;

            // Without a named speed, a zero or negative duration ends the command here, before the
            // entity is looked up or disabled.
            if (duration <= 0 && string.IsNullOrEmpty(nameOptional))
            {
                Stop();
                return;
            }

            entity = subject.gameObject.GetComponent<global::Field.FieldEntity>();

            if (DialogueDebug.logInfo) Debug.Log(string.Format(CultureInfo.InvariantCulture, "{0}: Sequencer: MoveObjectTo({1}, {2}, {3}, {4})", new System.Object[] { DialogueDebug.Prefix, target, subject, duration, nameOptional }));
            if ((target == null) && DialogueDebug.logWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: MoveObjectTo() target '{1}' wasn't found.", new System.Object[] { DialogueDebug.Prefix, GetParameter(0) }));
            if ((subject == null) && DialogueDebug.logWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: MoveObjectTo() subject '{1}' wasn't found.", new System.Object[] { DialogueDebug.Prefix, GetParameter(1) }));
            // Nothing is animated when either transform is missing or both are the same object.
            if ((subject != null) && (target != null) && (subject != target))
            {
                subjectRigidbody = subject.GetComponent<Rigidbody>();
                // Only moves above the cutoff in both time and distance record a start pose; the
                // rest stop now, and endTime stays 0 so Update would also stop.
                if ((duration > SmoothMoveCutoff) && (distance > SmoothMoveCutoff))
                {
                    startTime = DialogueTime.time;
                    endTime = startTime + duration;
                    originalPosition = subject.position;
                    originalRotation = subject.rotation;
                }
                else
                {
                    Stop();
                }

                // Facing and disabling still happen for a short move that has already called Stop,
                // and OnDestroy undoes them.
                delta = target.position - subject.position;
                entity.AnimateAndFace(delta);
                
                // The FieldEntity stays disabled for the whole move and is re-enabled only in
                // OnDestroy.
                entity.enabled = false;

            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Uses Rigidbody.MoveRotation and MovePosition when the subject has a Rigidbody, otherwise
        /// writes the transform directly.
        /// </summary>
        private void SetPosition(Vector3 newPosition, Quaternion newRotation)
        {
            if (subjectRigidbody != null)
            {
                subjectRigidbody.MoveRotation(newRotation);
                subjectRigidbody.MovePosition(newPosition);
            }
            else
            {
                subject.rotation = newRotation;
                subject.position = newPosition;
            }
        }

        public void Update()
        {
            if (DialogueTime.time < endTime)
            {
                // t rises from 0 toward 1; for a 2-second move, 1 second in gives t = 0.5, halfway
                // between the start and the target's position, which is read again each frame.
                float t = (DialogueTime.time - startTime) / duration;
                SetPosition(Vector3.Lerp(originalPosition, target.position, t), Quaternion.Lerp(originalRotation, target.rotation, t));

                // Facing and disabling are reapplied every frame while the move runs.
                entity.AnimateAndFace(delta);
                entity.enabled = false;

            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// When the command is destroyed, the subject is set exactly onto the target, so a short
        /// move or a last frame with t below 1 still ends there; the entity is then re-enabled and
        /// given a zero vector to stop its movement animation.
        /// </summary>
        public void OnDestroy()
        {
            if ((subject != null) && (target != null) && (subject != target))
            {
                SetPosition(target.position, target.rotation);
            }

            // Stop animate
            if(entity != null)
            {
                entity.enabled = true;
                entity.AnimateAndFace(Vector2.zero);
            }

        }

    }

}
