// Stands in for UnityEngine.Object: the base of every engine object (name, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = !ReferenceEquals(a, null) && !a.destroyed;
			bool bAlive = !ReferenceEquals(b, null) && !b.destroyed;
			if (!aAlive || !bAlive)
				return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
				return ReferenceEquals(this, o);
			return other == null && this == null;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!obj)
				return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c)
				go = c.gameObject;
			if (go == null)
				return;
			// Here a child object's whole hierarchy is kept by moving its root, whereas Unity
			// accepts only root objects or their components and warns for others.
			go.transform.root.gameObject.sceneData = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Engine.Clone(original, parent, false);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType<T>(false);
		}

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
		{
			foreach (Object o in Engine.FindObjects(typeof(T), includeInactive))
				return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindObjects(typeof(T), includeInactive))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
