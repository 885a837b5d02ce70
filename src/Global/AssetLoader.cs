/*
 * Wraps Unity Addressables for the game. A bulk load by label fills a name-to-sprite map that the
 * sprite lookups later read. Scene loads keep their handles in a per-name map so that unloads can
 * find them, and static helpers pass single-asset loads, instantiation and releases straight
 * through to Addressables. LoadGlobalAssets must finish before the sprite lookups are used,
 * because the map is created only there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Global
{
	public class AssetLoadedCallback<T> 
	{
		public Action<GameObject> preCallback;
		public Action<GameObject, T> postCallback;
	}
	public class AssetLoader : MonoBehaviour
	{
		[SerializeField] private string globalAddressableLabel;
		[SerializeField] private StringVideoDictionary hotTipVideos;
		Dictionary<string, Sprite> globalSprites;

		public async Task LoadGlobalAssets()
		{
			globalSprites = new Dictionary<string, Sprite>();
			// Each sprite under the label is added by its name as it arrives, so names under that
			// label must be unique; Dictionary.Add throws on a repeated key.
			AsyncOperationHandle<IList<Sprite>> spriteHandle = Addressables.LoadAssetsAsync<Sprite>(globalAddressableLabel, spr => {
				globalSprites.Add(spr.name, spr);
			});

			await Task.WhenAll(new Task[] { spriteHandle.Task });
		}
		public bool IsSpriteGloballyLoaded(string address)
		{
			return globalSprites.ContainsKey(address);
		}
		public Sprite GetGlobalSprite(string address)
		{
			if (!globalSprites.ContainsKey(address))
			{
				Debug.LogError("Global sprite " + address + " not found in the global sprites dictionary. You probably forgot to label it \"global\" in the Addressables window.");
				return null;
			}
			return globalSprites[address];
		}
		public void LoadAsset<T>(AssetReference assetRef, GameObject callBackOn, Action<AsyncOperationHandle<T>> callback)
		{
			// The callback runs only if callBackOn is still non-null when loading completes, and
			// Unity's null check also treats a destroyed GameObject as null, so a caller destroyed
			// mid-load gets no call.
			assetRef.LoadAssetAsync<T>().Completed += (hand) => {
				if (callBackOn != null)
				{
					callback(hand);
				}
			};
		}
		public AssetReferenceT<VideoClip> GetVideoClipRef(string name)
		{
			if (hotTipVideos.ContainsKey(name))
			{
				return hotTipVideos[name];
			}
			Debug.LogError("Hot Tip Video Name " + name + " not found in the Hot Tip Videos dictionary.");
			return null;
		}

		Dictionary<string, AsyncOperationHandle<SceneInstance>> sceneHandles = new Dictionary<string, AsyncOperationHandle<SceneInstance>>();
		/// <summary>
		/// Loads a second copy of a scene already held under sceneName and unloads the old copy
		/// only after the new one is in, then stores the new handle under the same name. A handle
		/// for sceneName must already exist, or the dictionary lookup in UnloadSceneAsync throws.
		/// </summary>
		public IEnumerator LoadSameSceneNameAsync(string sceneName)
		{
			AsyncOperationHandle<SceneInstance> newSceneHandle = Addressables.LoadSceneAsync(sceneName, LoadSceneMode.Additive, true, 100);
			yield return newSceneHandle;

			yield return UnloadSceneAsync(sceneName);
			sceneHandles[sceneName] = newSceneHandle;
		}

		public IEnumerator LoadSceneAsync(string sceneName)
		{
			AsyncOperationHandle<SceneInstance> newSceneHandle = Addressables.LoadSceneAsync(sceneName, LoadSceneMode.Additive, true, 100);
			yield return newSceneHandle;
			sceneHandles[sceneName] = newSceneHandle;
		}

		public IEnumerator UnloadSceneAsync(string sceneName)
		{
			yield return Addressables.UnloadSceneAsync(sceneHandles[sceneName]);
			sceneHandles.Remove(sceneName);
		}
		public void UnloadAllScenes()
		{
			// Each unload is started without waiting for it to finish, and the map is then cleared
			// at once.
			foreach (var sceneKvp in sceneHandles)
				Addressables.UnloadSceneAsync(sceneKvp.Value);

			sceneHandles.Clear();
		}

		public static AsyncOperationHandle<T> LoadAssetAsync<T>(string assetName)
		{
			return Addressables.LoadAssetAsync<T>(assetName);
		}
		public static void Release<T>(AsyncOperationHandle<T> handle)
		{
			if (handle.IsValid())
			{
				Addressables.Release(handle);
			}
		}
		public static AsyncOperationHandle<GameObject> InstantiateAsync(string assetName, Transform parent)
		{
			// Passing false places the instance relative to the parent rather than keeping world
			// coordinates.
			return Addressables.InstantiateAsync(assetName, parent, false);
		}
		public static void ReleaseInstance(GameObject obj)
		{
			if (obj != null)
			{
				Addressables.ReleaseInstance(obj);
			}
		}
	}
}
