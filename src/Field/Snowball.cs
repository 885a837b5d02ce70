/*
 * Runs a rolling snowball. On Start it either moves to a random point from the spawner or
 * deactivates itself. Each frame its speed spins the ball, grows its scale, raises its mass and
 * draw-priority offset, and paces a roll sound. When two snowballs that are both big enough touch,
 * the one that is not slower stops and its ball is tweened along a spline onto the other's top,
 * and both stop moving. A score for how well the head fits the body is then written to a Dialogue
 * System variable and a conversation object is activated. FadeOut fades a snowball and then
 * deactivates it.
 */
using Global;
using PixelCrushers.DialogueSystem;
using Pixelplacement;
using Pixelplacement.TweenSystem;
using System.Collections;
using UnityEngine;
using Audio;

namespace Field
{
    public class Snowball : MonoBehaviour
    {
        /// <summary>
        /// Passed to MathHelper.RNGRoll in Start to decide whether this snowball appears at all.
        /// </summary>
        [SerializeField] float spawnChance = 0.25f;
        [SerializeField] Rigidbody2D body;
        [SerializeField] SpriteRenderer ballSprite;
        [SerializeField] GraphicalPriority ballPrio;
        [SerializeField] Transform parent;
        [SerializeField] Transform ball;
        [SerializeField] Transform top;
        [SerializeField] Transform face;
        [SerializeField] Pixelplacement.Spline spline;
        [SerializeField] GameObject formingConversation;
        [SerializeField] GameObject usable;
        [SerializeField] RandomPositionSpawner randSpawner;
        [SerializeField] float rotationPower = 90f;
        [SerializeField] float growRate;

        [SerializeField] float maxScale = 6f;
        [SerializeField] float maxMass = 10f;
        [Tooltip("When snowball is at maximum size, the graphical priority of its sprite shall be this value, and it will LERP between the starting value and this")]
        [SerializeField] float maxGraphicalPriorityOffset;
        [SerializeField] float fadeOutTime;

        [SerializeField] UnityEngine.Rendering.SortingGroup sortingGroup;

        [Tooltip("Both head and body must be at least this big to even form as a snowman.")]
        [SerializeField] float minScaleToFormSnowman = 3f;
        [Tooltip("Head must be at least this big to be perfect.")]
        [SerializeField] float minScaleForPerfectSnowman = 4.5f;
        [Tooltip("Head must be at least this much smaller than body in order to be perfect.")]
        [SerializeField] float perfectSnowmanThreshold = 0.5f;

        [SerializeField] string rollSound;
        [Tooltip("Time it takes to fire off a sound so LOWER = more often, it also takes movement speed into account either way")]
        [SerializeField] float rollSoundRate;
        [SerializeField] float splineDuration = 2f;
        float originalScale;
        float originalMass;
        float originalGraphicalPriorityOffset;
        float velocityMagnitude;
        float rollSoundTimer;
        FMODSoundEvents fmod;

        void Awake()
        {
            // Only the x scale is stored. Growth treats x as the size, and y grows by the same
            // amount.
            originalScale = parent.localScale.x;
            originalMass = body.mass;
            originalGraphicalPriorityOffset = ballPrio.YOffset;
            rollSoundTimer = 0f;
            fmod = CommonObjects.GetFMODSoundEvents();
        }

        void Start()
        {
            if (MathHelper.RNGRoll(spawnChance))
            {
                transform.position = randSpawner.GetRandomPosition();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            float magnitude = Vector3.Magnitude(body.velocity);

            // ROLL
            float direction = -Mathf.Sign(body.velocity.x);
            // Spin rate is speed times rotationPower; the sign from -velocity.x turns the ball
            // clockwise when it moves right.
            ball.Rotate(new Vector3(0, 0, magnitude * direction * rotationPower * Time.deltaTime));

            // GROW
            float scaleDelta = growRate * magnitude * Time.deltaTime;
            Vector3 newScale = parent.localScale;
            // Growth is proportional to speed, so a resting ball does not grow. Each axis stays
            // between 1 and maxScale; for example, with growRate 0.1 and speed 5 the scale rises
            // 0.5 per second until it reaches 6.
            newScale.x = Mathf.Clamp(newScale.x + scaleDelta, 1f, maxScale);
            newScale.y = Mathf.Clamp(newScale.y + scaleDelta, 1f, maxScale);
            parent.localScale = newScale;
            // growPercent is 0 at the starting scale and 1 at maxScale. Mass and priority offset
            // are lerped by it, so both stop changing once the scale caps.
            float growPercent = Mathf.InverseLerp(originalScale, maxScale, newScale.x);

            // WEIGHT
            body.mass = Mathf.Lerp(originalMass, maxMass, growPercent);

            // RENDER ON TOP OF OTHER THINGS
            ballPrio.YOffset = Mathf.Lerp(originalGraphicalPriorityOffset, maxGraphicalPriorityOffset, growPercent);

            // SOUND
            rollSoundTimer += magnitude * Time.deltaTime;
            // The timer adds speed times frame time, roughly the distance rolled, so a sound plays
            // about every rollSoundRate units of travel and at most once per frame.
            if (rollSoundTimer >= rollSoundRate)
            {
                rollSoundTimer = 0f; // set to zero instead of -= waitTime, discard overflow.
                fmod.PlayEvent(rollSound, transform.position);
            }
        }

        /// <summary>
        /// Destroying the Rigidbody2D and nulling the field leaves no body for Update or
        /// FixedUpdate, so the component is disabled as well. A null body also marks this snowball
        /// as already merged for the collision check.
        /// </summary>
        public void StopMoving()
        {
            body.velocity = Vector2.zero;
            body.angularVelocity = 0f;
            Destroy(body);
            body = null;
            enabled = false;
        }

        void FixedUpdate()
        {
            // Speed is stored in the physics step, and the collision handler compares these stored
            // values rather than reading the bodies.
            velocityMagnitude = body.velocity.magnitude;
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Enter and stay share one handler, so a merge can happen on first contact or later,
            // once both balls have grown enough while touching.
            OnCollisionStay2D(collision);
        }

        void OnCollisionStay2D(Collision2D collision)
        {
            var otherSnowball = collision.gameObject.GetComponent<Snowball>();
            if (otherSnowball != null)
            {
                // If we're big enough to form a snowman, and they are as well.
                if (parent.localScale.x >= minScaleToFormSnowman
                    && otherSnowball.parent.localScale.x >= minScaleToFormSnowman)
                {
                    // Destroy the faster one.
                    // If there's a tie, destroy whoever came first.
                    if (body == null || velocityMagnitude < otherSnowball.velocityMagnitude)
                    {
                        return;
                    }

                    // Destroy this snowball, transfer energy to the other one's head.
                    StopMoving();
                    // The collider is disabled before Destroy, which only takes effect later in
                    // the frame, so it raises no more contacts in between.
                    var collider = GetComponent<Collider2D>();
                    collider.enabled = false;
                    Destroy(collider);
                    // movement
                    otherSnowball.StopMoving();

                    // animation
                    spline.Anchors[1].transform.position = otherSnowball.top.position + new Vector3(0, ball.localPosition.y);

                    // Anchor 1 was just moved to the other ball's top plus this ball's local
                    // height, so the linear tween carries this ball onto the other. On completion
                    // the other's usable is turned on, the face moves to the ball, and the sorting
                    // group takes the other's sprite order.
                    Tween.Spline(
                        spline,
                        ball,
                        0f,
                        1f,
                        false,
                        splineDuration,
                        0f,
                        Tween.EaseLinear,
                        Tween.LoopType.None,
                        null,
                        () =>
                        {
                            otherSnowball.usable.SetActive(true);
                            face.position = ball.position;
                            sortingGroup.sortingOrder = otherSnowball.ballSprite.sortingOrder;
                            sortingGroup.enabled = true;
                        }
                    );

                    // Score quality of snowman rigging.
                    // Good values of headsize relative to bodysize.
                    int snowmanScore = 0; // wrong sizes
                    // This snowball is the head. The score is 0 when the head is not at least
                    // perfectSnowmanThreshold smaller than the body, 1 when it is but below
                    // minScaleForPerfectSnowman, and otherwise 2. With the defaults, head 4 and
                    // body 4.3 score 0, head 4 and body 5 score 1, and head 4.6 and body 5.5 score
                    // 2.
                    if (this.parent.localScale.x + perfectSnowmanThreshold > otherSnowball.parent.localScale.x)
                    {
                        snowmanScore = 0;
                    }
                    else if (this.parent.localScale.x < minScaleForPerfectSnowman)
                    {
                        snowmanScore = 1;
                    }
                    else
                    {
                        snowmanScore = 2;
                    }

                    // The score is stored before the conversation object is activated, so the
                    // dialogue can read it when it starts.
                    DialogueLua.SetVariable("Hoho.SnowmanScore", snowmanScore);
                    // Start Hoho dialogue.
                    formingConversation.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The collider is disabled at once so the ball stops colliding while it fades, and the
        /// object is deactivated after fadeOutTime, the same length as the fade.
        /// </summary>
        public void FadeOut()
        {
            GetComponent<Collider2D>().enabled = false;
            Global.SpriteGroup.FadeSprite(1f, 0f, fadeOutTime, ballSprite);
            StartCoroutine(Deactivate(fadeOutTime));
        }
        IEnumerator Deactivate(float time)
        {
            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }
    }
}
