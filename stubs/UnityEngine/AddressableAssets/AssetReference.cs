// Stands in for UnityEngine.AddressableAssets.AssetReference and its typed forms: a key of an Addressables asset.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
	[Serializable]
	public class AssetReference
	{
		string m_AssetGUID;
		object handle;
		Func<object> result;
		Action release;

		public AssetReference()
		{
		}

		public AssetReference(string guid)
		{
			m_AssetGUID = guid;
		}

		public virtual string AssetGUID { get { return m_AssetGUID; } }

		public Object Asset { get { return result == null ? null : result() as Object; } }

		/// <summary>
		/// A second call silently replaces the stored handle, whereas Unity's AssetReference logs
		/// an error when it already holds a loaded asset.
		/// </summary>
		public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
		{
			AsyncOperationHandle<TObject> h = Addressables.LoadAssetAsync<TObject>(m_AssetGUID);
			handle = h;
			result = () => h.Result;
			release = () => Addressables.Release(h);
			return h;
		}

		public AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
		{
			return Addressables.InstantiateAsync(m_AssetGUID, parent, instantiateInWorldSpace);
		}

		public void ReleaseAsset()
		{
			release?.Invoke();
			handle = null;
			result = null;
			release = null;
		}
	}

	[Serializable]
	public class AssetReferenceT<TObject> : AssetReference where TObject : Object
	{
		public AssetReferenceT(string guid) : base(guid)
		{
		}
	}

	[Serializable]
	public class AssetReferenceGameObject : AssetReferenceT<GameObject>
	{
		public AssetReferenceGameObject(string guid) : base(guid)
		{
		}
	}
}
