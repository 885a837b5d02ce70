/*
 * Spawns at most one enemy for the troop from a prefab, runs its entrance through the dialogue
 * trigger, and lets other code check, fetch or remove it. The minion field is the shared state:
 * Summon fills it, Despawn destroys and clears it, and IsOut and GetEnemy read it.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Combat
{
    public class Minion : MonoBehaviour
    {
        [Tooltip("Source point of where to begin the running at.")]
        [SerializeField] private Transform source;
        [Tooltip("Enemy prefab to spawn in when minion spawns.")]
        [SerializeField] private GameObject prefab;
        [Tooltip("Trigger that sets off the entrance movement.")]
        [SerializeField] private PixelCrushers.DialogueSystem.DialogueSystemTrigger diaTrig;
        [Tooltip("Initial spawned-in minion, LEAVE THIS NULL IF NO MINIONS ARE INITIALLY THERE IN THE TROOP")]
        [SerializeField] private Enemy minion;


        public void Summon()
        {
            if (minion != null)
            {
                return;
            }

            // The minion is created as a child of this object, and its name is reset to the
            // prefab's so it lacks Unity's "(Clone)" suffix.
            minion = Instantiate(prefab, transform).GetComponent<Enemy>();
            minion.gameObject.name = prefab.name;
            minion.transform.position = source.position;
            diaTrig.sequenceSpeaker = minion.transform;
            diaTrig.Fire(transform);
            CommonObjects.GetCombatMain().targeting.AddEnemy(minion);
        }


        public void Despawn()
        {
            Destroy(minion.gameObject);
            minion = null;
        }


        public bool IsOut()
        {
            return minion != null;
        }


        public Enemy GetEnemy()
        {
            return minion;
        }
    }
}
