/*
 * Caches the Animator and holds an int parameter range. The int overload of Random.Range excludes
 * max, so min 0 and max 3 yields 0, 1 or 2.
 */
using System;
using UnityEngine;

namespace Global
{
    // Serializable and pollable way to declare ranges for ints. 
    [RequireComponent(typeof(Animator))]
    public class AnimatorIntSetter : MonoBehaviour
    {
        public string parameterName;
        public int min;
        public int max;
        private Animator anim;
        void Awake()
        {
            anim = GetComponent<Animator>();
        }
        
        private void SetParametersRandom()
        {
            anim.SetInteger(parameterName, UnityEngine.Random.Range(min, max));
        }
    }
}
