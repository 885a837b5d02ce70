using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DevTools
{
    public class SceneToPrefabConverter : MonoBehaviour
    {
        public string sceneName;
        public string outputPath;
        public GameObject rootObj;
    }
}
