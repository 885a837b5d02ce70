using UnityEngine;

namespace Field
{
    /// <summary>
    /// Picks spawn points from the circle colliders on this object and its children. Each circle is
    /// chosen with equal chance, whatever its size.
    /// </summary>
    public class RandomPositionSpawner : MonoBehaviour
    {
        CircleCollider2D[] colliders;

        void Awake()
        {
            colliders = GetComponentsInChildren<CircleCollider2D>();
        }

        public Vector2 GetRandomPosition()
        {
            // Get a random child circle collider.
            int childIndex = Random.Range(0, colliders.Length);
            var coll = colliders[childIndex];

            // Get a random point within that circle collider's bounds.
            return (Vector2)coll.transform.position + (coll.radius * Random.insideUnitCircle);
        }
    }
}
