using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DevTools;
using Unity.Collections;
using UnityEngine.Assertions;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DevTools
{
    public class MapPrefabGenerator : MonoBehaviour
    {
        [Tooltip("Each individual sprite/image underneath an atlas that you want converted into a prefab.")]
        public List<Sprite> sprites;

        [Tooltip("The source prefab to make a copy of, NOTE: THE PARENT OBJECT MUST HAVE A SPRITERENDERER COMPONENT ATTACHED!!!!")]
        public GameObject sourcePrefab;

        [Tooltip("The destination folder that the generated prefab shall be written to.")]
        public string outputPath;

        [Tooltip("Prefix to use in bulk for each generated prefab's name.")]
        public string prefix;
    }
}
