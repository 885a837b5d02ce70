using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DevTools;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DevTools
{
    public class SpriteTools : MonoBehaviour
    {
        [Serializable]
        public class PairObjects
        {
            public GameObject sprite1;

            public GameObject sprite2;
        }

        [Tooltip("When checked, includes INACTIVE objects. Unchecked will scan ACTIVE ONLY.")]
        public bool includeInactive = false;

        public List<PairObjects> equalPriorityList;
    }
}
