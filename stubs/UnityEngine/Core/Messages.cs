// Stands in for Unity's message dispatch: finds Awake, Update, OnTriggerEnter2D, ... by name whatever their access.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

		// The method name of type (or of a base class) taking no argument, or one argument that accepts argType.
		internal static MethodInfo Find(Type type, string name, Type argType)
		{
			MethodInfo m;
			if (cache.TryGetValue((type, name, argType), out m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsAbstract || mi.ContainsGenericParameters)
						continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)))
					{
						m = mi;
						break;
					}
				}
			cache[(type, name, argType)] = m;
			return m;
		}

		internal static void Send(Object target, string name)
		{
			Send(target, name, null);
		}

		internal static void Send(Object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, arg == null ? null : arg.GetType());
			if (m == null)
				return;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			object result = Call(m, target, args);
			// Here any message that returns an IEnumerator is run as a coroutine, Awake and Update
			// included, while Unity runs only some messages, such as Start, as coroutines.
			if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
				Engine.StartCoroutine(mb, routine);
		}

		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Engine.ReportError(e.InnerException ?? e);
				return null;
			}
		}
	}
}
