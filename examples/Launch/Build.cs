// The start: small helpers with which the scene builders make objects and set fields as the inspector would.
// (Inside a class that has its own Build() method, name this class as global::Build.)
using System;
using System.Reflection;
using Global.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// An inactive GameObject with the given components (activate it once its fields are set).
	public static GameObject Object(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	// A component of type T added to go.
	public static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	// An inactive child of parent carrying a T.
	public static T Child<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	// A UnityEvent (as the inspector holds it) calling call, if any.
	public static UnityEvent Event(Action call)
	{
		UnityEvent e = new UnityEvent();
		if (call != null)
			e.AddListener(call);
		return e;
	}

	// A state behaviour of the given type, as an Animator controller asset holds it (for AnimatorStates).
	public static T Behaviour<T>() where T : StateMachineBehaviour
	{
		return ScriptableObject.CreateInstance<T>();
	}

	// A BackButton state behaviour (Cancel sets the BackButton trigger) whose onBack calls back, if any.
	public static StateMachineBehaviour Back(Action back = null)
	{
		BackButton b = ScriptableObject.CreateInstance<BackButton>();
		Set(b, "onBack", Event(back));
		return b;
	}

	// Explicit navigation through the list, as the scene sets it: up/down, or left/right when across.
	public static void Chain(bool across, params Selectable[] list)
	{
		for (int i = 0; i < list.Length; i++)
		{
			Navigation nav = list[i].navigation;
			Selectable last = i > 0 ? list[i - 1] : null, next = i < list.Length - 1 ? list[i + 1] : null;
			if (across)
			{
				nav.selectOnLeft = last;
				nav.selectOnRight = next;
			}
			else
			{
				nav.selectOnUp = last;
				nav.selectOnDown = next;
			}
			list[i].navigation = nav;
		}
	}

	// Puts parts of c (by field name) inside its section, a container that the game shows and hides, as the prefab
	// holds them.
	public static void Inside(Component c, string section, params string[] parts)
	{
		Transform to = Place(Get<object>(c, section));
		foreach (string part in parts)
			Place(Get<object>(c, part)).SetParent(to, false);
	}

	// An item window's texts in their sections.
	public static void Sections(ItemWindow window)
	{
		Inside(window, "flavorTextContainer", "flavorText");
		Inside(window, "modHypeContainer", "modClassName", "modHypeCost");
		Inside(window, "eligibleCharContainer", "modEligibleCharName");
		Inside(window, "damageTypeContainer", "damageTypeName");
		Inside(window, "glamContainer", "glamText");
		Inside(window, "stockCostContainer", "stockCostText");
	}

	static Transform Place(object part)
	{
		return part is GameObject go ? go.transform : ((Component)part).transform;
	}

	// Sets a field (public or private, declared on the type or a base type) as a scene file would.
	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)Field(target.GetType(), field).GetValue(target);
	}

	// Calls a method (public or private) by name.
	public static object Call(object target, string method, params object[] args)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, Fields | BindingFlags.Static);
			if (m != null)
				return m.Invoke(target, args);
		}
		throw new MissingMethodException(target.GetType().Name, method);
	}

	static FieldInfo Field(Type type, string field)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(type.Name, field);
	}
}
