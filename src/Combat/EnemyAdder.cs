/*
 * Registers this enemy with combat targeting each time its object is enabled.
 */
using UnityEngine;

namespace Combat
{
    [RequireComponent(typeof(Enemy))]
    public class EnemyAdder : MonoBehaviour
    {
        void OnEnable()
        {
            var thisEnemy = GetComponent<Enemy>();
            CommonObjects.GetCombatMain().targeting.AddEnemy(thisEnemy);
        }
    }
}
