/*
 * When this object is destroyed, releases the Addressables handle kept in PrefabHandle. Whoever
 * instantiates the prefab must set that handle.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Global
{
    // For releasing asset.
    public class AddressableInstance : MonoBehaviour
    {
        public AsyncOperationHandle<GameObject> PrefabHandle { get; set; }

        void OnDestroy()
        {
            AssetLoader.Release(PrefabHandle);
        }
    }
}
