// Stands in for UnityEngine.AddressableAssets: scenes load empty (their builders answer sceneLoaded), prefabs come from
// registered builders, labels resolve through src/Data/catalog.json and art is a blank placeholder named by its key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<(string, Type), object> loaded = new Dictionary<(string, Type), object>();
		static Dictionary<string, List<string>> labels;

		// Stand-in only: the prefab with this key is built by builder (as a prefab asset, see Engine.CreatePrefab).
		public static void RegisterPrefab(string key, Func<GameObject> builder)
		{
			builders[key] = builder;
			loaded.Remove((key, typeof(GameObject)));
		}

		internal static void ResetState()
		{
			builders.Clear();
			loaded.Clear();
			labels = null;
		}

		public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
		{
			Operation<SceneInstance> op = new Operation<SceneInstance>();
			string name = KeyOf(key);
			SceneManager.Defer(() => op.Complete(new SceneInstance(SceneManager.Load(name, loadMode))));
			return new AsyncOperationHandle<SceneInstance>(op);
		}

		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true)
		{
			Operation<SceneInstance> op = new Operation<SceneInstance>();
			SceneInstance instance = handle.Result;
			SceneManager.Defer(() => {
				if (instance.Scene.isLoaded)
					SceneManager.Unload(instance.Scene.Data);
				op.Complete(instance);
			});
			if (autoReleaseHandle && handle.Op != null)
				handle.Op.released = true;
			return new AsyncOperationHandle<SceneInstance>(op);
		}

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			Operation<TObject> op = new Operation<TObject>();
			string name = KeyOf(key);
			SceneManager.Defer(() => op.Complete((TObject)Load(name, typeof(TObject))));
			return new AsyncOperationHandle<TObject>(op);
		}

		public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
		{
			Operation<IList<TObject>> op = new Operation<IList<TObject>>();
			List<string> keys = new List<string>();
			if (key is IEnumerable many && !(key is string))
				foreach (object k in many)
					keys.Add(KeyOf(k));
			else
			{
				string label = KeyOf(key);
				List<string> listed;
				if (Labels().TryGetValue(label, out listed))
					keys.AddRange(listed);
				else
					keys.Add(label);
			}
			SceneManager.Defer(() => {
				List<TObject> result = new List<TObject>();
				foreach (string k in keys)
				{
					TObject asset = (TObject)Load(k, typeof(TObject));
					if (asset == null)
						continue;
					result.Add(asset);
					if (callback != null)
					{
						try { callback(asset); }
						catch (Exception e) { Engine.ReportError(e); }
					}
				}
				op.Complete(result);
			});
			return new AsyncOperationHandle<IList<TObject>>(op);
		}

		public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false)
		{
			Operation<GameObject> op = new Operation<GameObject>();
			string name = KeyOf(key);
			SceneManager.Defer(() => {
				GameObject prefab = (GameObject)Load(name, typeof(GameObject));
				op.Complete(prefab == null ? null : (GameObject)Engine.Clone(prefab, parent, instantiateInWorldSpace));
			});
			return new AsyncOperationHandle<GameObject>(op);
		}

		/// <summary>
		/// Any non-null object is destroyed and true is returned, whereas Addressables releases
		/// only instances it created through InstantiateAsync and returns false for any other
		/// object.
		/// </summary>
		public static bool ReleaseInstance(GameObject instance)
		{
			if (instance == null)
				return false;
			Object.Destroy(instance);
			return true;
		}

		public static bool ReleaseInstance(AsyncOperationHandle<GameObject> handle)
		{
			if (handle.Op != null)
				handle.Op.released = true;
			return ReleaseInstance(handle.Result);
		}

		/// <summary>
		/// Only marks the operation released, with no reference counting and nothing unloaded,
		/// whereas Addressables decrements the handle's reference count and can unload the asset
		/// once that count reaches zero.
		/// </summary>
		public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
		{
			if (handle.Op != null)
				handle.Op.released = true;
		}

		static string KeyOf(object key)
		{
			if (key is AssetReference r)
				return r.AssetGUID;
			return key == null ? null : key.ToString();
		}

		// The asset of key as type: a registered prefab, or a blank placeholder named by its key.
		internal static object Load(string key, Type type)
		{
			object asset;
			if (key != null && loaded.TryGetValue((key, type), out asset))
				return asset;
			Func<GameObject> builder;
			if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
			{
				if (key == null || !builders.TryGetValue(key, out builder))
				{
					// A missing key is reported to Engine.Errors and the operation completes with
					// null, whereas Addressables fails the handle with an InvalidKeyException.
					Engine.ReportError(new KeyNotFoundException("No prefab builder registered for Addressables key '" + key + "'."));
					return null;
				}
				GameObject prefab = Engine.CreatePrefab(builder);
				asset = type == typeof(GameObject) ? prefab : (object)prefab.GetComponent(type);
			}
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Object placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = key;
				asset = placeholder;
			}
			else
			{
				Engine.ReportError(new InvalidOperationException("Addressables key '" + key + "' can't be loaded as " + type.Name + "."));
				return null;
			}
			loaded[(key, type)] = asset;
			return asset;
		}

		static Dictionary<string, List<string>> Labels()
		{
			if (labels != null)
				return labels;
			labels = new Dictionary<string, List<string>>();
			string path = FindCatalog();
			if (path == null || !File.Exists(path))
				return labels;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement node;
				if (doc.RootElement.TryGetProperty("labels", out node))
					foreach (JsonProperty label in node.EnumerateObject())
					{
						List<string> keys = new List<string>();
						foreach (JsonElement k in label.Value.EnumerateArray())
							keys.Add(k.GetString());
						labels[label.Name] = keys;
					}
			}
			return labels;
		}

		static string FindCatalog()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "src", "Data", "catalog.json");
				if (File.Exists(candidate))
					return candidate;
				candidate = Path.Combine(dir.FullName, "Data", "catalog.json");
				if (File.Exists(candidate))
					return candidate;
			}
			return null;
		}
	}
}
