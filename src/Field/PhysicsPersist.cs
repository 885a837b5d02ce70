/*
 * Keeps a per-object list of colliders whose contacts with this object's collider are ignored, and
 * reapplies Physics2D.IgnoreCollision for each one every time the component is enabled. The static
 * IgnoreCollision sets or clears the physics flag and updates the record on both objects'
 * PhysicsPersist lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Field
{
    public class PhysicsPersist : MonoBehaviour
    {
        Collider2D self;

        void Awake()
        {
            self = GetComponent<Collider2D>();
        }

        void OnEnable()
        {
            // Enforce collision ignores, deleting any null objects.
            for (int i = collIgnores.Count - 1; i >= 0; i--)
            {
                Collider2D coll = collIgnores[i];
                if (coll == null)
                {
                    collIgnores.RemoveAt(i);
                }
                else
                {
                    Physics2D.IgnoreCollision(coll, self);
                }
            }
        }


        public void IgnoreCollision(Collider2D coll)
        {
            // The Contains check keeps each collider listed at most once.
            if (!collIgnores.Contains(coll))
            {
                collIgnores.Add(coll);
            }
        }

        /// <summary>
        /// Only removes the record; the ignore currently in effect in physics is cleared by the
        /// static overload.
        /// </summary>
        public void UnignoreCollision(Collider2D coll)
        {
            collIgnores.Remove(coll);
        }

        public static void IgnoreCollision(Collider2D coll1, Collider2D coll2, bool ignore)
        {
            Physics2D.IgnoreCollision(coll1, coll2, ignore);
            if (ignore)
            {
                Logging.GetComponent<PhysicsPersist>(coll1.gameObject).IgnoreCollision(coll2);
                Logging.GetComponent<PhysicsPersist>(coll2.gameObject).IgnoreCollision(coll1);
            }
            else
            {
                Logging.GetComponent<PhysicsPersist>(coll1.gameObject).UnignoreCollision(coll2);
                Logging.GetComponent<PhysicsPersist>(coll2.gameObject).UnignoreCollision(coll1);
            }
        }


        List<Collider2D> collIgnores = new List<Collider2D>();
    }
}
