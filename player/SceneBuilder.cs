// The generic field builder: makes a scene's objects as the (missing) Unity scene files would, by
// filling every serialized field of the app's components. The table (Scenes.cs) names only what
// the code can't get by default.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>What the table says of one serialized field, keyed "Type.field".</summary>
public class Spec
{
	/// <summary>For arrays of objects: how many.</summary>
	public int Length;
	/// <summary>The components of the new child object or template, beside the field's own type.</summary>
	public Type[] With = Type.EmptyTypes;
	/// <summary>The authored active state of the new child object.</summary>
	public bool Active = true;
	/// <summary>The owner's child object (by name, at any depth) that the new child goes under; made if missing
	/// (a field of that name filled later then takes that object as its own).</summary>
	public string Under;
	/// <summary>A plain value for the field (numbers, bools, strings, textures).</summary>
	public object Value;
	/// <summary>Runs on the new object once it is filled: wiring and authored values.</summary>
	public Action<GameObject> Then;
}

public static class SceneBuilder
{
	static readonly Assembly app = typeof(AppManager).Assembly;
	public static readonly Dictionary<string, Spec> Specs = new Dictionary<string, Spec>();
	/// <summary>The colour of every Color[] the table gives no value (ColorManager's theme roles).</summary>
	public static readonly Color Placeholder = new Color(0.5f, 0.5f, 0.5f, 1f);
	static GameObject templates;

	/// <summary>Components that always come with another on the same object.</summary>
	static readonly Dictionary<Type, Type[]> companions = new Dictionary<Type, Type[]>
	{
		[typeof(Canvas)] = new[] { typeof(GraphicRaycaster) },
		[typeof(Button)] = new[] { typeof(Image) },
		[typeof(InputField)] = new[] { typeof(Image) },
		[typeof(OnOffButton)] = new[] { typeof(Button) },
		[typeof(Spinner)] = new[] { typeof(AsPerSpec.CarouselToggler) },
		[typeof(SpinnerH)] = new[] { typeof(AsPerSpec.CarouselToggler) },
	};

	/// <summary>A root object of the scene being built, with its components filled.</summary>
	public static GameObject Root(string name, params Type[] components)
	{
		holders.Clear();
		var go = new GameObject(name);
		AddAll(go, components);
		FillAll(go, 0);
		return go;
	}

	/// <summary>A new child object with the given components, filled.</summary>
	public static GameObject Child(Transform parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		AddAll(go, components);
		FillAll(go, 0);
		return go;
	}

	static void AddAll(GameObject go, IEnumerable<Type> components)
	{
		foreach (Type t in components)
		{
			if (go.GetComponent(t) == null) go.AddComponent(t);
			if (companions.TryGetValue(t, out var with)) AddAll(go, with);
		}
	}

	static void FillAll(GameObject go, int depth)
	{
		foreach (var c in go.GetComponents<MonoBehaviour>())
			if (c.GetType().Assembly == app) Fill(c, depth);
	}

	static Spec SpecOf(FieldInfo f) => Specs.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var s) ? s : null;

	static void Fill(Component owner, int depth)
	{
		if (depth > 10) return;
		foreach (var f in Engine.SerializedFields(owner.GetType()).Where(f => f.DeclaringType.Assembly == app))
		{
			Spec spec = SpecOf(f);
			if (spec?.Value != null) { f.SetValue(owner, spec.Value); continue; }
			object value = Make(owner, f.Name, f.FieldType, f.GetValue(owner), spec, depth);
			if (value != null) f.SetValue(owner, value);
		}
	}

	static bool IsObjectType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

	static object Make(Component owner, string name, Type type, object current, Spec spec, int depth)
	{
		if (type == typeof(GameObject))
			return name.StartsWith("prefab") ? Template(name, spec, depth) : NewChild(owner, name, spec, Type.EmptyTypes, depth);
		if (typeof(Transform).IsAssignableFrom(type))
			return NewChild(owner, name, spec, Type.EmptyTypes, depth).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (type.Assembly == app)
			{
				for (Transform t = owner.transform; t != null; t = t.parent)
				{
					Component found = t.gameObject.GetComponent(type);
					if (found != null) return found;
				}
			}
			else if (owner.GetComponent(type) != null) return owner.GetComponent(type);
			if (type.IsAbstract) return null;
			GameObject child = NewChild(owner, name, spec, new[] { type }, depth);
			return child.GetComponent(type);
		}
		if (type.IsArray)
		{
			Type element = type.GetElementType();
			if (element == typeof(Color)) return new[] { Placeholder };
			if (current != null && ((Array)current).Length > 0) return current;
			int n = IsObjectType(element) ? spec?.Length ?? 0 : 0;
			var array = Array.CreateInstance(element, n);
			for (int i = 0; i < n; i++) array.SetValue(Make(owner, name + "[" + i + "]", element, null, spec, depth), i);
			return array;
		}
		if (type == typeof(string)) return current ?? "";
		if (type == typeof(Font)) return new Font { name = name };
		if (current == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (current == null && typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type)) return Activator.CreateInstance(type);
		return null;
	}

	static GameObject NewChild(Component owner, string name, Spec spec, Type[] components, int depth)
	{
		Transform parent = owner.transform;
		if (spec?.Under != null)
			parent = owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == spec.Under)
				?? Holder(NewChild(owner, spec.Under, null, Type.EmptyTypes, depth));
		// A holder that an earlier field's Under made, named after this field, is this field's object.
		GameObject go = parent.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && holders.Contains(g));
		if (go != null) holders.Remove(go);
		else
		{
			go = new GameObject(name);
			go.transform.SetParent(parent, false);
		}
		Finish(go, spec, components, depth);
		return go;
	}

	static readonly HashSet<GameObject> holders = new HashSet<GameObject>();
	static Transform Holder(GameObject go) { holders.Add(go); return go.transform; }

	static GameObject Template(string name, Spec spec, int depth)
	{
		if (templates == null)
		{
			templates = new GameObject("(templates)");
			templates.SetActive(false);
			UnityEngine.SceneManagement.SceneManager.MoveOutOfScenes(templates);
		}
		var go = new GameObject(name);
		go.transform.SetParent(templates.transform, false);
		Finish(go, spec, Type.EmptyTypes, depth);
		return go;
	}

	static void Finish(GameObject go, Spec spec, Type[] components, int depth)
	{
		AddAll(go, components.Concat(spec?.With ?? Type.EmptyTypes));
		FillAll(go, depth + 1);
		spec?.Then?.Invoke(go);
		if (spec != null && !spec.Active) go.SetActive(false);
	}

	/// <summary>Wires a button's onClick to a public method, as a scene's persistent listener does.</summary>
	public static void Wire(Button button, Object target, string method, object argument = null) => button.onClick.AddPersistentListener(target, method, argument);
}
