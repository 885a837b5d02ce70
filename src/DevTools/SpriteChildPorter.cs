using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DevTools;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DevTools
{
    public class SpriteChildPorter : MonoBehaviour
    {
        public string rootFolder;

        public string childObjectName = "Sprite";

        public List<GameObject> savers;
    }
}
