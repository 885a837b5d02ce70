/*
 * Loads the Animator's controller as an Addressable asset in Awake, assigns it in the load
 * callback, and then sets loaded. The asset reference is released on destroy.
 * WaitUntilAnimatorLoaded lets a coroutine wait until that callback has run or the object has been
 * destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Global
{
    [RequireComponent(typeof(Animator))]
    public class AddressableAnimator : MonoBehaviour
    {
        [SerializeField] private AssetReference animator;
        private bool loaded;
        void Awake()
        {
            loaded = false;
            CommonObjects.GetGlobal().assetLoader.LoadAsset<RuntimeAnimatorController>(animator, gameObject,
                (hand) =>
                {
                    GetComponent<Animator>().runtimeAnimatorController = hand.Result;
                    loaded = true;
                });
        }

        void OnDestroy()
        {
            animator.ReleaseAsset();
        }

        public static IEnumerator WaitUntilAnimatorLoaded(GameObject anim)
        {
            yield return new WaitUntil(() => { return anim == null || Logging.GetComponent<AddressableAnimator>(anim).loaded; } );
        }
    }
}
