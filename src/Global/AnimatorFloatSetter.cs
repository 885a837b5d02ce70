using System;
using System.Collections.Generic;
using UnityEngine;

namespace Global
{
    // Serializable and pollable way to declare ranges for floats.
    // This is done instead of in states so that one state can 
    // be used with many intended animation uses.
    [RequireComponent(typeof(Animator))]
    public class AnimatorFloatSetter : MonoBehaviour
    {
        [SerializeField] private List<Set> paramSets;
        private Animator anim;
        public enum Settings { OnAwake, OnEnable }
        /// <summary>
        /// Float range with both ends inclusive; for example, min 0.8 and max 1.2 can give 1.2
        /// itself.
        /// </summary>
        [Serializable] public class Set
        {
            public Settings settings;
            public string parameterName;
            public float min;
            public float max;
        }

        /// <summary>
        /// Awake runs before the first OnEnable, so anim is set before either kind of Set is
        /// applied. The first activation applies both kinds, and each re-enable applies only the
        /// OnEnable entries again.
        /// </summary>
        void Awake()
        {
            anim = GetComponent<Animator>();
            SetParametersRandom(Settings.OnAwake);
        }
        
        void OnEnable()
        {
            SetParametersRandom(Settings.OnEnable);
        }        

        private void SetParametersRandom(Settings settings)
        {
            foreach(var set in paramSets)
            {
                if (set.settings == settings)
                    anim.SetFloat(set.parameterName, UnityEngine.Random.Range(set.min, set.max));
            }
        }
    }
}
