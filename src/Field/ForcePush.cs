/*
 * Pushes the player away from this object's center while inside its trigger, with force inversely
 * proportional to distance: distance 2 and forceMultiplier 10 give magnitude 5 per physics step. A
 * dashing player is exempt while madDashIgnoresForce is set.
 */
using UnityEngine;

namespace Field
{
    public class ForcePush : MonoBehaviour
    {
        [SerializeField] private float forceMultiplier;

        [SerializeField] private bool madDashIgnoresForce = true;

        void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                if(!madDashIgnoresForce || !Logging.GetComponent<FieldPlayer>(collision.gameObject).IsDashing())
                {
                    Vector3 force = collision.transform.position - transform.position;
                    force.Normalize();

                    var dist = Vector2.Distance(collision.transform.position, transform.position);

                    collision.attachedRigidbody.AddForce(force * (1 / dist) * forceMultiplier);
                }
            }
        }
    }
}
