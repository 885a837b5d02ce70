/*
 * Drives a platform that shuttles along a spline between two stops, A and B, as a looping state
 * machine advanced once per frame in Update. Each stop runs the same cycle: arrive, wait doorTime
 * with the door still shown, hide the door and pause, show the door again and wait doorTime, then
 * tween to the other stop. When a door-closing wait ends, a player touching that stop's zone
 * trigger is parented to the platform so it rides along. When a door-opening wait ends, a player
 * touching the zone is handed back to the field root with that stop's layers. Stop A can instead
 * hold until ActivatePointA is called.
 */
using Pixelplacement;
using Pixelplacement.TweenSystem;
using UnityEngine;

namespace Field
{
    public class MovingPlatform : MonoBehaviour
    {
        /// <summary>
        /// States advance in declared order and wrap from DoorClosingPointA to MovingToPointB. Each
        /// Opening and Closing state lasts doorTime seconds and each Paused state lasts pausedTime
        /// seconds, except PausedPointA when activatePointAOnEnter is set.
        /// </summary>
        private enum State
        {
            MovingToPointB,
            DoorOpeningPointB,
            PausedPointB,
            DoorClosingPointB,
            MovingToPointA,
            DoorOpeningPointA,
            PausedPointA,
            DoorClosingPointA,
        }

        [SerializeField] private Spline spline;
        /// <summary>
        /// Seconds for one spline trip in either direction, passed to both Tween.Spline calls.
        /// </summary>
        [SerializeField] private float duration;
        [SerializeField] private float pausedTime;
        [SerializeField] private float doorTime;

        [SerializeField] private Collider2D pointAZoneTrigger;
        [SerializeField] private GameObject pointADoor;
        [Tooltip("Layer to change player to when arriving at point A, blank = DO NOT CHANGE")]
        [SerializeField] private string pointALayer;
        [Tooltip("Sorting layer to change player to when arriving at point A, blank = DO NOT CHANGE")]
        [SerializeField] private string pointASortingLayer;

        [SerializeField] private Collider2D pointBZoneTrigger;
        [SerializeField] private GameObject pointBDoor;
        [Tooltip("Layer to change player to when arriving at point B, blank = DO NOT CHANGE")]
        [SerializeField] private string pointBLayer;
        [Tooltip("Sorting layer to change player to when arriving at point B, blank = DO NOT CHANGE")]
        [SerializeField] private string pointBSortingLayer;

        [Tooltip("If this is true, waits for player to enter the trigger before activating (only on point A, not B)")]
        [SerializeField] private bool activatePointAOnEnter;

        /// <summary>
        /// Current step of the cycle; only Update and ActivatePointA change it.
        /// </summary>
        State state;
        /// <summary>
        /// Current spline tween. It stays null until the first trip starts, and only the Moving
        /// states read it, which come after that.
        /// </summary>
        TweenBase tween;
        /// <summary>
        /// Seconds spent in the current timed state; every transition resets it to zero.
        /// </summary>
        float timer;
        FieldPlayer player;
        SpriteRenderer sprite;

        void Awake()
        {
            timer = 0f;
            // Starting at PausedPointA means the first trip heads to B and no tween exists yet.
            state = State.PausedPointA;
            player = CommonObjects.GetFieldPlayer();
            sprite = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            switch (state)
            {
                case State.MovingToPointB:
                {
                    // If reached point B, activate it.
                    if (tween.Status == Tween.TweenStatus.Finished)
                    {
                        state = State.DoorOpeningPointB;
                        timer = 0f;
                        // On arrival the stop's zone trigger takes the platform's layer while the
                        // door is still shown, and keeps it until the door-opening wait ends.
                        pointBZoneTrigger.gameObject.layer = gameObject.layer;
                    }
                    // If reached midpoint, change sorting layer (so player doesn't flicker)
                    else if (tween.Percentage >= 0.5f)
                    {
                        // This branch runs every frame from the halfway point until the tween
                        // finishes; the player is switched only while it is a child of the
                        // platform.
                        sprite.sortingLayerName = pointBSortingLayer;
                        if (player.transform.parent == transform)
                        {
                            player.gameObject.SetSortingLayerChildren(pointBSortingLayer);
                        }
                    }
                    break;
                }
                case State.DoorOpeningPointB:
                {
                    timer += Time.deltaTime;
                    if (timer >= doorTime)
                    {
                        state = State.PausedPointB;
                        timer = 0f;
                        // Deactivating the door object opens it, and it stays hidden for the whole
                        // pause.
                        pointBDoor.SetActive(false);
                        sprite.sortingLayerName = pointBSortingLayer;
                        // The player is released only when its indoor collider overlaps this
                        // stop's zone trigger; otherwise its parent and layers are left as they
                        // are.
                        if (player.indoorCollider.IsTouching(pointBZoneTrigger))
                        {
                            player.gameObject.SetSortingLayerChildren(pointBSortingLayer);
                            player.gameObject.SetLayerChildren(pointBLayer);
                            player.transform.SetParent(CommonObjects.GetFieldMain().fieldRoot);
                            // Interpolation returns to Interpolate once the player is no longer a
                            // child of the platform, undoing the None set when it boarded.
                            Logging.GetComponent<Rigidbody2D>(player.gameObject).interpolation = RigidbodyInterpolation2D.Interpolate;
                        }
                        // The zone trigger gets the stop's layer only after the player check,
                        // which reads the trigger while it still has the platform's layer.
                        pointBZoneTrigger.gameObject.SetLayer(pointBLayer);
                    }
                    break;
                }
                case State.PausedPointB:
                {
                    timer += Time.deltaTime;
                    if (timer >= pausedTime)
                    {
                        state = State.DoorClosingPointB;
                        timer = 0f;
                        // Showing the door starts the closing wait, and the player can still board
                        // until that wait ends.
                        pointBDoor.SetActive(true);
                    }
                    break;
                }
                case State.DoorClosingPointB:
                {
                    timer += Time.deltaTime;
                    if (timer >= doorTime)
                    {
                        state = State.MovingToPointA;
                        timer = 0f;
                        // Boarding check: a touching player takes the platform's sorting layer and
                        // layer and becomes its child, so the tween carries it.
                        if (player.indoorCollider.IsTouching(pointBZoneTrigger))
                        {
                            player.gameObject.SetSortingLayerChildren(sprite.sortingLayerName);
                            player.gameObject.SetLayerChildren(this.gameObject.layer);
                            player.transform.SetParent(this.transform);
                            Logging.GetComponent<Rigidbody2D>(player.gameObject).interpolation = RigidbodyInterpolation2D.None;
                        }
                        // The return trip runs the spline backwards, from position 1 to 0, over
                        // duration seconds with ease in-out and no delay; false leaves the
                        // platform's facing unchanged.
                        tween = Tween.Spline(
                            spline,
                            transform,
                            1f,
                            0f,
                            false,
                            duration,
                            0f,
                            Tween.EaseInOut
                        );
                    }
                    break;
                }
                case State.MovingToPointA:
                {
                    // If reached point A, activate it.
                    if (tween.Status == Tween.TweenStatus.Finished)
                    {
                        state = State.DoorOpeningPointA;
                        timer = 0f;
                        // Same arrival handling as point B, using point A's trigger.
                        pointAZoneTrigger.gameObject.layer = gameObject.layer;
                    }
                    // If reached midpoint, change sorting layer (so player doesn't flicker)
                    else if (tween.Percentage >= 0.5f)
                    {
                        sprite.sortingLayerName = pointASortingLayer;
                        if (player.transform.parent == transform)
                        {
                            player.gameObject.SetSortingLayerChildren(pointASortingLayer);
                        }
                    }
                    break;
                }
                case State.DoorOpeningPointA:
                {
                    timer += Time.deltaTime;
                    if (timer >= doorTime)
                    {
                        state = State.PausedPointA;
                        timer = 0f;
                        pointADoor.SetActive(false);
                        sprite.sortingLayerName = pointASortingLayer;
                        // Point A uses the same release rule as point B, with point A's trigger
                        // and layers.
                        if (player.indoorCollider.IsTouching(pointAZoneTrigger))
                        {
                            player.gameObject.SetSortingLayerChildren(pointASortingLayer);
                            player.gameObject.SetLayerChildren(pointALayer);
                            player.transform.SetParent(CommonObjects.GetFieldMain().fieldRoot);
                            Logging.GetComponent<Rigidbody2D>(player.gameObject).interpolation = RigidbodyInterpolation2D.Interpolate;
                        }
                        pointAZoneTrigger.gameObject.SetLayer(pointALayer);
                    }
                    break;
                }
                case State.PausedPointA:
                {
                    // With activatePointAOnEnter set, the timer is not advanced here, so the
                    // platform stays at A until ActivatePointA is called.
                    if (!activatePointAOnEnter)
                    {
                        timer += Time.deltaTime;
                        if (timer >= pausedTime)
                        {
                            state = State.DoorClosingPointA;
                            timer = 0f;
                            pointADoor.SetActive(true);
                        }
                    }
                    break;
                }
                case State.DoorClosingPointA:
                {
                    timer += Time.deltaTime;
                    if (timer >= doorTime)
                    {
                        state = State.MovingToPointB;
                        timer = 0f;
                        // Boarding at A works as at B, using point A's trigger.
                        if (player.indoorCollider.IsTouching(pointAZoneTrigger))
                        {
                            player.gameObject.SetSortingLayerChildren(sprite.sortingLayerName);
                            player.gameObject.SetLayerChildren(this.gameObject.layer);
                            player.transform.SetParent(this.transform);
                            Logging.GetComponent<Rigidbody2D>(player.gameObject).interpolation = RigidbodyInterpolation2D.None;
                        }
                        // The outbound trip runs the spline forward, from position 0 to 1.
                        tween = Tween.Spline(
                            spline,
                            transform,
                            0f,
                            1f,
                            false,
                            duration,
                            0f,
                            Tween.EaseInOut
                        );
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Does the same thing as the timed branch of PausedPointA: shows the door, resets the
        /// timer and starts closing. Calls in any other state do nothing, so repeated triggers
        /// during a cycle are ignored.
        /// </summary>
        public void ActivatePointA()
        {
            if (state == State.PausedPointA)
            {
                state = State.DoorClosingPointA;
                timer = 0f;
                pointADoor.SetActive(true);
            }
        }
    }
}
