/*
 * Moves the parent entity along a spline with a Pixelplacement tween, stopping at waypoints to
 * wait and fire dialogue triggers on a timed sequence. BeginMovement either resumes the stored
 * tween after an aggro interruption or builds a new looping tween. Move runs on each frame and
 * switches between MOVING and WAYPOINT_PAUSED. Under ping-pong looping the entity's spline
 * direction flips, and the waypoint list is swapped to a mirrored copy so percentages match the
 * reversed travel.
 */
using PixelCrushers.DialogueSystem;
using Pixelplacement;
using Pixelplacement.TweenSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Field.AI
{
    public class PathIdleMovement : IdleMovement
    {
        public float speed;

        public float pauseTime;

        public Tween.LoopType loop = Tween.LoopType.PingPong;

        public Spline pathSpline;

        /// <summary>
        /// Waypoints are checked one at a time in list order, so percentages should ascend.
        /// </summary>
        public List<Waypoint> waypoints;

        enum State
        {
            MOVING,
            WAYPOINT_PAUSED
        }

        private float duration;
        private TweenBase tween;

        private State state;

        private bool waypointReverseSplineDirection;

        /// <summary>
        /// After a pause begins, this already points one past the active waypoint, which is why
        /// Move reads index - 1.
        /// </summary>
        private int waypointIndex;
        private int waypointSequenceIndex;

        private float waypointPauseTimer;
        private float waypointPauseDuration;

        /// <summary>
        /// Mirrored copy used for reversed passes: percentage p becomes 1 - p and the order is
        /// reversed. For example, forward 0.2 and 0.7 become 0.3 and 0.8. The sequence lists are
        /// shared with the originals.
        /// </summary>
        private List<Waypoint> waypointsReverse;
        private List<Waypoint> waypointList;

        [Serializable]
        public class Waypoint
        {
            [Tooltip("Percentage of the way through the spline when waypoint hits, NOT 100 BASED! 0-1")]
            public float percentage;
            [Tooltip("How long to stop & wait before resuming spline")]
            public float pauseDuration;
            public List<SequenceNode> sequence;
        }

        [Serializable]
        public class SequenceNode
        {
            public float timeToFire;
            public DialogueSystemTrigger triggerToFire;
        }

        protected override void Awake()
        {
            base.Awake();
            state = State.MOVING;
            waypointReverseSplineDirection = false;
            waypointIndex = 0;
            waypointSequenceIndex = 0;
            waypointPauseTimer = 0f;
            waypointPauseDuration = 0f;

            waypointsReverse = waypoints.ConvertAll(waypoint =>
            {
                return new Waypoint
                {
                    pauseDuration = waypoint.pauseDuration,
                    percentage = 1 - waypoint.percentage,
                    sequence = waypoint.sequence
                };
            });
            waypointsReverse.Reverse();
            waypointList = waypoints;
        }

        void Start()
        {
            pathSpline.CalculateLength();
            // Seconds per pass, from spline length and speed; for example, length 12 at speed 3
            // gives 4. Start runs after Awake, so this is set before the idle state first begins
            // movement.
            duration = pathSpline.Length / speed;
        }

        public override void BeginMovement()
        {
            // After an aggro interruption, the existing tween is reused instead of the path being
            // restarted. The aggroResume flag is cleared in both branches.
            if (common.aggroResume && tween != null)
            {
                // If aggro struck during a waypoint pause, the tween stays stopped and Move
                // finishes that pause before resuming.
                if (state == State.MOVING)
                {
                    common.parentEntity.Spline(pathSpline, tween, common.aggroSplineReversed);
                    tween.Resume();
                    if (common.aggroWasMoving)
                    {
                        common.parentEntity.AnimateMoving();
                    }
                }
                common.aggroResume = false;
                return;
            }

            tween = Tween.Spline(pathSpline, common.parentEntity.transform, 0f, 1f, false, duration, pauseTime, Tween.EaseLinear, loop,
                // On PlayCallback
                () => {
                    if (loop == Tween.LoopType.PingPong)
                    {
                        FlipDirection();
                    }
                    common.parentEntity.AnimateMoving();
                },
                // On CompleteCallback
                () => {
                    if (pauseTime > 0f)
                    {
                        common.parentEntity.StopMoving();
                    }
                    else if (loop == Tween.LoopType.PingPong)
                    {
                        FlipDirection();
                    }
                    // Waypoint progress resets when a pass completes, so the next pass scans its
                    // list from the start.
                    waypointIndex = 0;
                    waypointSequenceIndex = 0;
                }, true);
            common.parentEntity.Spline(pathSpline, tween, loop == Tween.LoopType.PingPong);
        }

        private void FlipDirection()
        {
            common.parentEntity.FlipReverseSpline();
            waypointList = common.parentEntity.splineReverseDirection ? waypointsReverse : waypoints;
        }

        public override void Move()
        {
            // A pause begins when the running tween has reached the next waypoint's percentage.
            // The < 1 test means a waypoint at 1.0 never pauses.
            if (state == State.MOVING &&
                tween.Status == Tween.TweenStatus.Running &&
                waypointIndex < waypointList.Count &&
                tween.Percentage >= waypointList[waypointIndex].percentage &&
                tween.Percentage < 1f)
            {
                // Saved so the spline can be reattached with the same direction when the pause
                // ends.
                waypointReverseSplineDirection = common.parentEntity.splineReverseDirection;
                common.parentEntity.StopSpline();
                state = State.WAYPOINT_PAUSED;
                waypointPauseTimer = 0f;
                waypointPauseDuration = waypointList[waypointIndex].pauseDuration;

                // Advancing now stops the same waypoint from triggering again when movement
                // resumes at the same progress.
                waypointIndex++;
                waypointSequenceIndex = 0;
                return;
            }

            if (state == State.WAYPOINT_PAUSED)
            {
                waypointPauseTimer += Time.deltaTime;

                List<SequenceNode> sequence = waypointList[waypointIndex - 1].sequence;
                // At most one node fires per frame, in list order, once the pause timer reaches
                // its timeToFire. For example, two nodes both at 0.5 fire on consecutive frames.
                if (waypointSequenceIndex < sequence.Count && waypointPauseTimer >= sequence[waypointSequenceIndex].timeToFire)
                {
                    sequence[waypointSequenceIndex].triggerToFire.Fire(transform);
                    waypointSequenceIndex++;
                }

                // A node whose timeToFire is later than pauseDuration never fires, because the
                // state returns to MOVING first.
                if (waypointPauseTimer >= waypointPauseDuration)
                {
                    common.parentEntity.Spline(pathSpline, tween, waypointReverseSplineDirection);
                    tween.Resume();
                    state = State.MOVING;
                    common.parentEntity.AnimateMoving();

                    waypointPauseTimer = 0f;
                    waypointPauseDuration = 0f;
                }
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;

            foreach (Waypoint waypoint in waypoints)
            {
                // draw waypoint spheres
                Gizmos.DrawSphere(pathSpline.GetPosition(waypoint.percentage), 0.2f);
            }
        }
    }
}
