// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: components, the enabled flag, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		/// <summary>
		/// owner is never cleared on destroy, so a destroyed component still answers through its
		/// GameObject here, whereas Unity throws MissingReferenceException when gameObject or
		/// transform of a destroyed component is used.
		/// </summary>
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag) { return owner.CompareTag(tag); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T GetComponentInParent<T>(bool includeInactive) { return owner.GetComponentInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && !destroyed && owner != null && owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableSent;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
	}
}
