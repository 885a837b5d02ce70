/*
 * Moves and animates a 2D field character in one of three modes. Move sets a direct velocity on
 * its Rigidbody2D, AIPath drives A* pathfinding while path.canMove is set, and a spline tween
 * registered with Spline can move it, during which Update leaves velocity alone and LateUpdate
 * only sets facing. Collision callbacks store a wall tangent in currNormal, which Update adds to
 * the input direction so the body glides along walls. Sleep and WakeUp must be used as a pair,
 * since WakeUp restores what Sleep saved; SaveAnimation and RestoreAnimation likewise pair up
 * around an animator controller change.
 */
using Pixelplacement;
using Pixelplacement.TweenSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Field
{
    public class FieldEntity : MonoBehaviour
    {
        public string idleAnimation;
        public bool graphicFacesLeft;
        public bool canLayerChange;


        [Tooltip("If checked, entity constantly faces toward the player")]
        [SerializeField] private bool autoFacePlayer;
        [SerializeField] private bool randomizeIdleOffset;
        [SerializeField] private float idleOffsetMin;
        [SerializeField] private float idleOffsetMax;

        public Animator animator;
        public SpriteRenderer sprite;
        public GameObject shadow;

        public Pathfinding.AIPath path;

        public Pathfinding.AIDestinationSetter aiDestination;


        [Tooltip("All of this entity's own colliders to ignore for smooth wall gliding raycasting.")]
        public List<Collider2D> blackList;


        private float speed;
        private Vector2 direction;

        private float animTime;
        private int animStateHash;
        /// <summary>
        /// Per-layer animator weights captured by SaveAnimation; the list stays empty until the
        /// first save, so RestoreAnimation does nothing before then.
        /// </summary>
        private List<float> layerWeights;

        private Vector2 savedVelocity;
        /// <summary>
        /// Value of path.canMove captured by Sleep; it defaults to false, so WakeUp without an
        /// earlier Sleep leaves pathfinding stopped.
        /// </summary>
        private bool savedCanMove;

        private Spline activeSpline;
        private TweenBase activeTween;
        public bool splineReverseDirection { get; set; }

        /// <summary>
        /// Ray length, in world units, for the corner check in OnCollisionStay2D.
        /// </summary>
        private const float cornerDistanceTolerance = 1.25f;


        /// <summary>
        /// Unit tangent along the wall currently touched, or zero; Update adds it to the input
        /// direction.
        /// </summary>
        private Vector2 currNormal;


        private Rigidbody2D body;
        private Transform player;


        public Vector3 StartingPosition { get; private set; }
	

        void Awake()
        {
            activeSpline = null;
            currNormal = Vector2.zero;
            body = GetComponent<Rigidbody2D>();
            animTime = 0;
            StartingPosition = transform.position;

            // The player is looked up once here, so a field player must exist when this entity
            // awakes.
            player = CommonObjects.GetFieldPlayer().transform;

            // Keeps the current state while the animator is disabled, so Sleep followed by WakeUp
            // resumes the same animation.
            animator.keepAnimatorStateOnDisable = true;

            layerWeights = new List<float>();

            if(randomizeIdleOffset)
            {
                animator.SetFloat("IdleOffset", Random.Range(idleOffsetMin, idleOffsetMax));
            }
        }

        /// <summary>
        /// Only stores direction and speed; the velocity is applied in the next Update, which also
        /// zeroes speed when dir is zero.
        /// </summary>
        public void Move(Vector2 dir, float spd)
        {
            AnimateAndFace(dir);

            this.direction = dir;
            this.speed = spd;
        }

        public void StopMoving()
        {
            AnimateAndFace(Vector2.zero);
            animator.Play(idleAnimation);

            Move(Vector2.zero, 0);

            if(body != null)
            {
                body.velocity = Vector2.zero;
            }

            if(path != null)
            {
                // Turns off both movement and repathing and drops the path and target so the AI
                // does not resume on its own; aiDestination must be assigned whenever path is.
                path.canMove = false;
                path.canSearch = false;
                path.SetPath(null);
                aiDestination.target = null;
            }
        }

        void OnCollisionStay2D(Collision2D collision)
        {
            // Snowball contacts are skipped so they do not change the glide tangent.
            if(collision.collider.GetComponent<Snowball>() != null)
            {
                return;
            }
            Vector2 cNorm = collision.GetContact(0).normal;
            // Rotating the contact normal by 90 degrees gives the two directions along the
            // surface, and the one nearer the input is kept. Example: normal (0,1) gives (1,0) and
            // (-1,0); for direction (0.7,-0.7) the squared distances are 0.58 and 3.38, so (1,0)
            // wins and Update moves along (1.7,-0.7) normalized.
            Vector2 test1 = new Vector2(cNorm.y, -cNorm.x).normalized;
            Vector2 test2 = -test1;

            currNormal = test1;
            if((test1 - this.direction).sqrMagnitude > (test2 - this.direction).sqrMagnitude)
            {
                currNormal = test2;
            }
            
            List<RaycastHit2D> results = new List<RaycastHit2D>();
            ContactFilter2D filter;
            filter = new ContactFilter2D();
            filter.NoFilter();
            // Only the layer of this entity's own collider is tested; otherCollider is the
            // collider on this object.
            filter.SetLayerMask(1 << collision.otherCollider.gameObject.layer);

            int c = Physics2D.Raycast(new Vector2(collision.otherCollider.transform.position.x, collision.otherCollider.transform.position.y),
                currNormal, filter, results, cornerDistanceTolerance);

            // Walks backward so RemoveAt does not shift entries still to be checked, dropping hits
            // on the entity's own colliders.
            for(int i = c - 1; i >= 0; --i)
            {
                if(blackList.Contains(results[i].collider))
                {
                    results.RemoveAt(i);
                    --c;
                }
            }

            // Something else lies along the tangent within the tolerance, as at an inner corner,
            // so gliding is cancelled and the entity pushes only in its input direction.
            if(c > 0)
            {
                currNormal = Vector2.zero;
            }
        }

        void OnCollisionExit2D(Collision2D collision)
        {
            currNormal = Vector2.zero;
        }

        void Update()
        {
            // Zero input stops motion and forgets the wall tangent, so gliding never continues
            // without input.
            if(this.direction == Vector2.zero)
            {
                this.speed = 0;
                currNormal = Vector2.zero;
            }

            if(activeSpline == null)
            {
                // While pathfinding moves the entity, velocity belongs to AIPath and only
                // animation and facing follow its desired velocity.
                if(path != null && path.canMove)
                {
                    AnimateAndFace(path.desiredVelocity);
                }
                else if(body != null)
                {
                    // Input plus tangent is renormalized, so speed is the same whether or not the
                    // entity is gliding.
                    Vector2 newDir = (this.direction + currNormal).normalized;

                    body.velocity = newDir * this.speed;
                    AnimateAndFace(newDir);
                }
            }

            if(autoFacePlayer)
            {
                FaceToward(player);
            }
        }

        void LateUpdate()
        {
            if (activeSpline != null)
            {
                // Tween percentage runs 0 to 1 along the spline; when reversed the sample point is
                // mirrored, so 0.25 becomes 0.75, and the horizontal direction is negated so the
                // sprite faces its actual travel.
                float t = splineReverseDirection ? 1 - activeTween.Percentage : activeTween.Percentage;

                var forw = activeSpline.GetDirection(t, true /*global*/);

                float dirHoriz = splineReverseDirection ? -forw.x : forw.x;

                SetFacing(dirHoriz);
            }
        }


        public void AnimateAndFace(Vector2 dir)
        {
            SetFacing(dir.x);
            animator.SetBool("Moving", !MathHelper.ApproximatelyZero(dir.x) || !MathHelper.ApproximatelyZero(dir.y));
        }

        public void AnimateMoving()
        {
            animator.SetBool("Moving", true);
        }

        public bool IsAnimatedMoving()
        {
            return animator.GetBool("Moving");
        }

        public void SaveAnimation()
        {
            // Only layer 0's state and normalized time are saved.
            animTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            animStateHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;

            if(layerWeights.Count < animator.layerCount)
            {
                // Regrown when the animator has more layers than before, so the indexed writes
                // below stay in range.
                layerWeights = new List<float>(new float[animator.layerCount]);
            }

            for(int i = 0; i < animator.layerCount; ++i)
            {
                layerWeights[i] = animator.GetLayerWeight(i);
            } 
        }

        public void RestoreAnimation()
        {
            if(layerWeights.Count > 0)
            {
                // Layer -1 lets the animator find the state by hash on any layer, and animTime
                // resumes the clip at the same normalized point.
                animator.Play(animStateHash, -1, animTime);
                for(int i = 0; i < animator.layerCount; ++i)
                {
                    animator.SetLayerWeight(i, layerWeights[i]);
                }
            }
        }

        public void SetFacing(float horiz)
        {
            if(sprite == null)
            {
                sprite = GetComponent<SpriteRenderer>();
            }

            // A near-zero value keeps the current facing, so stopping or moving straight
            // vertically never flips the sprite.
            if(!MathHelper.ApproximatelyZero(horiz))
            {
                
                // Flips when the wanted side differs from the art's side. Example: art faces left
                // and horiz = 2 gives false != true, so flipX is true and the sprite faces right.
                sprite.flipX = (horiz < 0) != graphicFacesLeft;
                
            }
        }

        public void FaceToward(Transform t)
        {
            float horiz = t.position.x - transform.position.x;
            SetFacing(horiz);
        }

        public void Activate(bool enable)
        {
            if(enable)
            {
                WakeUp();
            }
            else
            {
                Sleep();
            }
        }

        public void Sleep()
        {
            animator.enabled = false;
            this.enabled = false;

            if(body != null)
            {
                savedVelocity = body.velocity;
                // Velocity is saved before the body sleeps so WakeUp can restore it.
                body.Sleep();
            }

            if(activeSpline != null)
            {
                activeTween.Stop();
            }

            if(path != null)
            {
                savedCanMove = path.canMove;
                path.canMove = false;
            }
        }

        public void WakeUp()
        {
            animator.enabled = true;
            this.enabled = true;

            if(body != null)
            {
                body.WakeUp();
                body.velocity = savedVelocity;
            }

            if(activeSpline != null)
            {
                activeTween.Resume();
            }

            if(path != null)
            {
                path.canMove = savedCanMove;
            }
        }

        public void MoveToAIDestination(Transform target, float speed)
        {
            EnableAIMovement(speed);

            // A Transform target is handed to AIDestinationSetter to follow; the position overload
            // writes a fixed destination to AIPath instead.
            aiDestination.target = target;
        }

        public void MoveToAIDestination(Vector3 position, float speed)
        {
            EnableAIMovement(speed);

            path.destination = position;
        }

        private void EnableAIMovement(float speed)
        {
            path.canMove = true;
            path.canSearch = true;
            path.maxSpeed = speed;
        }

        public void Spline(Spline spline, TweenBase tween, bool reverseDirection)
        {
            // Only records the spline and tween; the tween moves the object, while this entity
            // skips its own velocity and faces along the path as long as activeSpline is set.
            this.activeSpline = spline;
            this.activeTween = tween;
            splineReverseDirection = reverseDirection;
        }

        public void StopSpline()
        {
            if(activeSpline != null)
            {
                activeTween.Stop();
            }
            activeSpline = null;
            activeTween = null;

            splineReverseDirection = false;

            // Also halts velocity and pathfinding and returns the animation to idle.
            StopMoving();
        }

        public void FlipReverseSpline()
        {
            this.splineReverseDirection = !splineReverseDirection;
        }
    }
}
