// Stands in for UnityEngine.GameObject: a named object holding components, active state, tag and layer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<Component> autoAdded = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool asset;
		internal SceneData sceneData;
		internal Transform transformComponent;

		/// <summary>
		/// Any string can be stored as the tag here, while in Unity setting a tag that is not
		/// defined throws.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Engine.BuildingAsset > 0;
			if (!asset)
				sceneData = SceneManager.ActiveSceneData;
			Engine.Register(this);
			transformComponent = AddComponent(RectTransformFor(components)) as Transform;
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t))
					AddComponent(t);
		}

		static Type RectTransformFor(Type[] components)
		{
			foreach (Type t in components)
				if (t == typeof(RectTransform))
					return t;
			return typeof(Transform);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get { return !asset && activeChain; }
		}

		internal bool activeChain
		{
			get
			{
				if (destroyed || !activeSelfFlag)
					return false;
				Transform p = transform.parentTransform;
				return p == null || p.gameObject.activeChain;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag || destroyed)
				return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (!was && now)
				Engine.Activate(this);
			else if (was && !now)
				Engine.Deactivate(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeChain)
				return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t)
					list.Add(t);
			foreach (Transform child in go.transform.children)
				CollectInChildren(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				if (!includeInactive && !t.gameObject.activeChain)
					continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && !o))
					return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					string first = path.Split('/')[0];
					if (go.name != first)
						continue;
					if (name.StartsWith("/") && go.transform.parentTransform != null)
						continue;
					Transform found = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
				else if (go.name == name)
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined finds nothing and gives null here, and
			// FindGameObjectsWithTag gives an empty array, unlike Unity, which throws for an
			// undefined tag.
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.tag == tag)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.tag == tag)
					list.Add(go);
			return list.ToArray();
		}
	}
}
