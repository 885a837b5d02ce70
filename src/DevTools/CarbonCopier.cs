/*
 * Holds inspector settings, as described by their tooltips: a second transform for spacing, an
 * optional prefab pool, a copy count and a direction flag; the class itself defines no behavior
 * that reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace DevTools
{
    public class CarbonCopier: MonoBehaviour
    {
        [Tooltip("The other object to use besides this in order to calcluate distance to place the new one(s).")]
        public Transform other;
        [Tooltip("Instead of copying this very object, randomly pull from this pool of prefabs (will instantiate one random one of these x times at the same distance as usual)")]
        public List<GameObject> randomPrefabs;
        
        [Tooltip("How many copies you'd like to make of this object.")]
        public int amount = 1;

        [Tooltip("True means go 'forward', uncheck to go the other way")]
        public bool forwardDirection = true;
    }
}
