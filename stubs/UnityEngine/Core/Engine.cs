// Stand-in only: the player loop of the Unity engine (frames, messages, coroutines, destroys, Instantiate).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances time by exactly this amount, scaled by timeScale, whereas Unity
		/// measures the real time between frames.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly LoopContext context = new LoopContext();
		static double fixedAccumulator;
		internal static int BuildingAsset;

		// Exceptions thrown by the game's messages, coroutines and callbacks; the loop goes on, as in Unity.
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool Quitting { get; internal set; }

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
			public float repeat;
		}

		sealed class LoopContext : SynchronizationContext
		{
			readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }
			/// <summary>
			/// Runs the callback at once on the calling thread, even off the loop's thread, whereas
			/// Unity's context runs it inline only on the main thread and otherwise queues it and
			/// waits.
			/// </summary>
			public override void Send(SendOrPostCallback d, object state) { d(state); }
			public override SynchronizationContext CreateCopy() { return this; }

			public void RunPending()
			{
				int n = queue.Count;
				for (int i = 0; i < n && queue.TryDequeue(out var item); i++)
				{
					try { item.Item1(item.Item2); }
					catch (Exception e) { ReportError(e); }
				}
			}

			public void Clear()
			{
				while (queue.TryDequeue(out _)) { }
			}
		}

		// Runs n frames (stops early once Application.Quit was called).
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Quitting; i++)
				Frame();
		}

		// Runs frames until cond holds or maxFrames have run; returns cond.
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			InstallContext();
			for (int i = 0; i < maxFrames && !Quitting; i++)
			{
				if (cond())
					return true;
				Frame();
			}
			return cond();
		}

		// Builds a prefab asset: objects made by builder are assets (no messages, not in a scene) until instantiated.
		public static GameObject CreatePrefab(Func<GameObject> builder)
		{
			BuildingAsset++;
			try { return builder(); }
			finally { BuildingAsset--; }
		}

		// Destroys everything and returns the engine to its first state.
		public static void Reset()
		{
			InstallContext();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentTransform == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroys.Clear();
			invokes.Clear();
			context.Clear();
			Errors.Clear();
			fixedAccumulator = 0;
			Quitting = false;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.scaledDelta = 0f;
			Time.unscaledDelta = 0f;
			Time.timeNow = 0;
			Time.unscaledNow = 0;
			Time.fixedNow = 0;
			Time.frames = 0;
			Time.inFixedStep = false;
			BuildingAsset = 0;
			SceneManager.ResetState();
			AddressableAssets.Addressables.ResetState();
			Physics2D.ResetState();
			Input.Reset();
			Screen.Reset();
		}

		internal static void InstallContext()
		{
			if (SynchronizationContext.Current != context)
				SynchronizationContext.SetSynchronizationContext(context);
		}

		internal static void ReportError(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine(e);
		}

		static void Frame()
		{
			InstallContext();
			Time.unscaledDelta = FrameTime;
			Time.scaledDelta = FrameTime * Time.timeScale;
			Time.timeNow += Time.scaledDelta;
			Time.unscaledNow += FrameTime;
			Time.frames++;

			SceneManager.RunPending();
			RunStarts();

			// Because frames have a fixed length, the default fixedDeltaTime of 0.02 gives exactly
			// five fixed steps in every six frames: 6 × 1/60 = 0.1 s, and 0.1 / 0.02 = 5. The 1e-6
			// tolerance lets the sixth frame's accumulated 0.02 count as a full step despite float
			// rounding.
			fixedAccumulator += Time.scaledDelta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					foreach (MonoBehaviour mb in behaviours.ToArray())
						if (mb.started && mb.isActiveAndEnabled)
							Messages.Send(mb, "FixedUpdate");
					Physics2D.Step();
					StepCoroutines(typeof(WaitForFixedUpdate));
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled)
					Messages.Send(mb, "Update");
			context.RunPending();
			RunInvokes();
			StepCoroutines(null);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled)
					Messages.Send(mb, "LateUpdate");
			StepCoroutines(typeof(WaitForEndOfFrame));
			RunDestroys();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.isActiveAndEnabled)
					{
						mb.started = true;
						any = true;
						Messages.Send(mb, "Start");
					}
			}
		}

		// ---- objects and components ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.asset)
					yield return go;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type) && go.transformComponent != null)
			{
				if (type == typeof(RectTransform) && !(go.transformComponent is RectTransform))
					return ReplaceTransform(go);
				return go.transformComponent;
			}
			// A component that RequireComponent added is handed over to the first explicit AddComponent of its type.
			Component auto = go.autoAdded.Find(x => x.GetType() == type && !x.destroyed);
			// Unity would add a second component of the type in this case, while this returns the
			// one RequireComponent made.
			if (auto != null)
			{
				go.autoAdded.Remove(auto);
				return auto;
			}
			foreach (CustomAttributeData a in type.GetCustomAttributesData())
				if (a.AttributeType.Name == "RequireComponent")
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
						if (arg.Value is Type required && !required.IsAbstract && go.GetComponent(required) == null)
							go.autoAdded.Add(AddComponent(go, required));
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (c is MonoBehaviour mb && go.activeInHierarchy)
				Wake(mb);
			return c;
		}

		static Component Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
			return c;
		}

		static Transform ReplaceTransform(GameObject go)
		{
			Transform old = go.transformComponent;
			RectTransform rt = new RectTransform();
			rt.owner = go;
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			rt.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			foreach (Transform child in old.children)
			{
				child.parentTransform = rt;
				rt.children.Add(child);
			}
			go.components[go.components.IndexOf(old)] = rt;
			go.transformComponent = rt;
			old.destroyed = true;
			return rt;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.onEnableSent && !mb.destroyed && mb.owner.activeInHierarchy)
			{
				mb.onEnableSent = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
					Wake(mb);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag)
					Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Collider2D collider)
					Physics2D.ForgetIgnores(collider);
				else if (c is MonoBehaviour mb && !mb.destroyed)
				{
					StopCoroutines(mb, r => true);
					if (mb.onEnableSent)
					{
						mb.onEnableSent = false;
						Messages.Send(mb, "OnDisable");
					}
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag)
					Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is Collider2D collider && !collider.enabledFlag)
				Physics2D.ForgetIgnores(collider);
			if (!(b is MonoBehaviour mb) || mb.destroyed || !mb.owner.activeInHierarchy)
				return;
			if (mb.enabledFlag)
				Wake(mb);
			else if (mb.onEnableSent)
			{
				mb.onEnableSent = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroys.Add((obj, delay > 0f ? Time.timeNow + delay : -1));
		}

		static void RunDestroys()
		{
			List<(Object obj, double at)> due = new List<(Object, double)>();
			for (int i = destroys.Count - 1; i >= 0; i--)
				if (destroys[i].at <= Time.timeNow)
				{
					due.Insert(0, destroys[i]);
					destroys.RemoveAt(i);
				}
			foreach (var d in due)
				DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				SendDestroy(go);
				MarkDestroyed(go);
				Transform p = go.transform.parentTransform;
				if (p != null)
					p.children.Remove(go.transform);
				go.transform.parentTransform = null;
			}
			else if (obj is Transform t)
			{
				// Destroying a Transform takes its whole GameObject with it here, whereas Unity
				// refuses to destroy a Transform component and logs an error.
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, r => true);
					CancelInvoke(mb, null);
					if (mb.onEnableSent)
					{
						mb.onEnableSent = false;
						Messages.Send(mb, "OnDisable");
					}
					if (mb.awoken)
						Messages.Send(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject)
					Messages.Send(obj, "OnDestroy");
				obj.destroyed = true;
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
					Messages.Send(mb, "OnDestroy");
			foreach (Transform child in go.transform.children.ToArray())
				SendDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, r => true);
					CancelInvoke(mb, null);
					behaviours.Remove(mb);
				}
			}
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null || !owner || !owner.gameObject.activeInHierarchy)
			{
				ReportError(new InvalidOperationException("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "") + "' is inactive."));
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && !c.done && which(c))
					Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			c.waitingOn = null;
			c.lastFrame = Time.frames;
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					ReportError(e);
					Finish(c);
					return;
				}
				if (c.done)
					return;
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds w)
				{
					c.waitingOn = w;
					c.resumeAt = Time.timeNow + w.seconds;
					return;
				}
				if (y is Coroutine other)
				{
					if (other.done)
						continue;
					c.waitingOn = other;
					return;
				}
				if (y is AsyncOperation op)
				{
					if (op.isDone)
						continue;
					c.waitingOn = op;
					return;
				}
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = y;
				return;
			}
		}

		// phase: null = after Update, or typeof(WaitForFixedUpdate) / typeof(WaitForEndOfFrame).
		static void StepCoroutines(Type phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				object w = c.waitingOn;
				bool resume;
				if (w is WaitForFixedUpdate || w is WaitForEndOfFrame)
					resume = w.GetType() == phase;
				else if (phase != null)
					resume = false;
				else if (w is WaitForSeconds)
					resume = Time.timeNow >= c.resumeAt - 1e-9;
				else if (w is Coroutine other)
					resume = other.done;
				else if (w is AsyncOperation op)
					resume = op.isDone;
				else
					resume = c.lastFrame != Time.frames;
				if (resume)
					Advance(c);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.timeNow + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (i.at > Time.timeNow + 1e-9 || !invokes.Contains(i))
					continue;
				if (i.repeat > 0f)
					i.at += i.repeat;
				else
					invokes.Remove(i);
				if (!i.owner)
				{
					invokes.Remove(i);
					continue;
				}
				MethodInfo m = Messages.Find(i.owner.GetType(), i.method, null);
				if (m == null)
					ReportError(new MissingMethodException(i.owner.GetType().Name, i.method));
				else
					Messages.Call(m, i.owner, null);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is GameObject go)
				return CloneTree(go, parent, worldPositionStays, out _);
			if (original is Component c)
			{
				Dictionary<object, object> map;
				CloneTree(c.gameObject, parent, worldPositionStays, out map);
				return (Object)map[c];
			}
			Object o = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, o, original.GetType(), typeof(Object), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			o.name = original.name + "(Clone)";
			return o;
		}

		static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyNode(original, map);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component oc && !(oc is Transform))
					CopyFields(oc, pair.Value, oc.GetType(), typeof(Component), map);
			if (parent != null)
			{
				if (worldPositionStays)
				{
					root.transform.localPosition = original.transform.position;
					root.transform.localRotation = original.transform.rotation;
					root.transform.localScale = original.transform.lossyScale;
				}
				root.transform.SetParent(parent, worldPositionStays);
			}
			root.activeSelfFlag = false;
			root.SetActive(original.activeSelfFlag);
			return root;
		}

		static GameObject CopyNode(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
			copy.activeSelfFlag = false;
			copy.tag = original.tag;
			copy.layer = original.layer;
			map[original] = copy;
			map[original.transform] = copy.transform;
			Transform ot = original.transform;
			copy.transform.localPosition = ot.localPosition;
			copy.transform.localRotation = ot.localRotation;
			copy.transform.localScale = ot.localScale;
			if (ot is RectTransform ort)
				((RectTransform)copy.transform).sizeDelta = ort.sizeDelta;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy, cc);
				map[c] = cc;
			}
			foreach (Transform child in ot.children)
			{
				GameObject cg = CopyNode(child.gameObject, map);
				cg.activeSelfFlag = child.gameObject.activeSelfFlag;
				cg.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cg.transform);
			}
			return copy;
		}

		/// <summary>
		/// Copies every instance field, private and non-serialized ones included, whereas Unity's
		/// Instantiate copies only serialized fields and leaves the rest at their initial values.
		/// Readonly reference fields that the new object already filled keep their own value unless
		/// the field is of a copied kind.
		/// </summary>
		static void CopyFields(object from, object to, Type type, Type stopAt, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Behaviour))
				{
					((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && f.FieldType.IsClass && !f.FieldType.IsArray && f.GetValue(to) != null && !IsCopied(f.FieldType))
						continue;
					object v = f.GetValue(from);
					object current = f.GetValue(to);
					f.SetValue(to, v is Delegate ? current : CopyValue(v, current, map));
				}
			}
		}

		static bool IsCopied(Type type)
		{
			return type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
				|| (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, object current, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			Type type = v.GetType();
			if (type.IsValueType || v is string)
				return v;
			if (v is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			// map keeps shared references and cycles, so two fields that point to one object still
			// point to one copy, whereas Unity's serializer, without SerializeReference, gives
			// each serializable-class field its own separate copy.
			if (map.TryGetValue(v, out object done))
				return done;
			if (v is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[v] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), null, map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[v] = list;
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, null, map));
				return list;
			}
			if (v is Delegate d)
			{
				object target;
				if (d.Target is Object && d.GetInvocationList().Length == 1 && map.TryGetValue(d.Target, out target))
					return Delegate.CreateDelegate(type, target, d.Method);
				return d;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				map[v] = copy;
				CopyFields(v, copy, type, typeof(object), map);
				return copy;
			}
			// Any other reference type, such as a Dictionary, keeps the new object's own value, or
			// shares the original's object when that value is null, whereas Unity's Instantiate
			// does not copy such types at all.
			return current ?? v;
		}
	}
}
