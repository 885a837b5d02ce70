using UnityEngine;

namespace Field
{
    [RequireComponent(typeof(Camera))]
    public class SmoothCameraFollow2D : MonoBehaviour
    {
        public float dampTime = 0.15f;
        [Tooltip("How far Z-wise from the target to stay")]
        [SerializeField] float zDistance = -9.999996f;

        /// <summary>
        /// This camera sits under a parent transform. Update moves the parent, not this object.
        /// </summary>
        Camera cam; // our camera
        Transform target;
        Transform defaultTarget;
        bool followZ;
        Vector3 velocity = Vector3.zero;

        // Use this for initialization
        void Start()
        {
            cam = GetComponent<Camera>();
            // The default target is found by name once in Start, so an object named "PlayerSprite"
            // must exist at that point.
            defaultTarget = GameObject.Find("PlayerSprite").transform;
            target = defaultTarget;
            followZ = true;
        }

        // Update is called once per frame
        void Update()
        {
            // only update when we have a target
            if (target)
            {
                // find the target's position in "viewport space"
                Vector3 targetViewportPosition = cam.WorldToViewportPoint(target.position);
                // find the amount the target has moved from the center in world space
                Vector3 centeredDifferential = target.position - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, targetViewportPosition.z));
                // if the differential is zero it won't move, so if we detect that, refresh velocity and return
                if (MathHelper.ApproximatelyZero(centeredDifferential.x) && MathHelper.ApproximatelyZero(centeredDifferential.y))
                {
                    // Clearing velocity when centered keeps leftover SmoothDamp momentum from
                    // drifting past the target on the next move.
                    Refresh();
                    return;
                }

                // find the new destination by moving the camera *transform* by the centered differential
                Transform cameraTransform = transform.parent;
                Vector3 destination = cameraTransform.position + centeredDifferential;
                Vector3 newPos = Vector3.SmoothDamp(cameraTransform.position, destination, ref velocity, dampTime);
                // follow the target's Z if we need to
                if (followZ)
                {
                    // With the default zDistance, a target at z 0 puts the camera at about -10.
                    // Otherwise the parent's z is smoothed like x and y.
                    newPos.z = target.position.z + zDistance;
                }

                // move the camera *transform* to the new position
                cameraTransform.position = newPos;
            }
        }

        public void Refresh()
        {
            velocity = Vector3.zero;
        }

        public void Enable(bool enable)
        {
            enabled = enable;
            if (enable)
            {
                ResetFollow();
            }
            // Call this after so it doesn't get wiped if we call ResetFollow()
            Refresh();
        }

        /// <summary>
        /// Passing null disables following and restores the default target. Z chooses whether the
        /// camera's depth tracks the target.
        /// </summary>
        public void Follow(Transform newTarget, bool Z)
        {
            // If the newTarget is null, stop following instead.
            if (newTarget == null)
            {
                enabled = false;
                target = defaultTarget;
                followZ = true;
                return;
            }

            enabled = true;
            target = newTarget;
            followZ = Z;
        }

        public void ResetFollow()
        {
            target = defaultTarget;
            followZ = true;
        }
    }
}
