// Stand-in for the Unity engine: the player loop. It runs frames on simulated time (Start of new
// components, Update, coroutines, tweens, deferred destroys), sends the engine's messages to the
// most derived class that declares them, and clones objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Behaviour> startQueue = new List<Behaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
		static int suspended;

		/// <summary>Called once a frame after the coroutines: the tween stand-in steps here.</summary>
		public static event Action FrameHooks;
		/// <summary>Called by Reset: the tween stand-in forgets its tweens.</summary>
		public static event Action ResetHooks;
		/// <summary>Exceptions thrown by the scripts' messages and coroutines, as the engine's console logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Forgets every object, scene, coroutine and tween: a new start of the app in the same process.</summary>
		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); destroyQueue.Clear(); coroutines.Clear();
			Errors.Clear(); suspended = 0;
			ResetHooks?.Invoke();
			Time.time = 0;
			SceneManager.Reset();
			PlayerPrefs.Reset();
			Debug.unityLogger.logEnabled = true;
		}

		/// <summary>One frame: scene loads and unloads, Start, Update, coroutines, tweens, destroys.</summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			SceneManager.ProcessPending();
			foreach (var b in startQueue.ToList())
			{
				startQueue.Remove(b);
				b.startQueued = false;
				if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
				b.started = true;
				Send(b, "Start");
			}
			foreach (var b in behaviours.ToList())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");
			foreach (var c in coroutines.ToList()) if (!c.done) Step(c);
			coroutines.RemoveAll(c => c.done);
			Guard(() => FrameHooks?.Invoke());
			FlushDestroys();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float seconds) => RunFrames(Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)));

		/// <summary>Sends a message (e.g. OnApplicationPause) to every live behaviour, as the engine does.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (var b in behaviours.ToList())
				if (!b.destroyed && b.isActiveAndEnabled) Send(b, message, args);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}
		public static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		// ---------------- messages ----------------
		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (messageCache.TryGetValue((type, message), out var found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == message);
				if (found != null) break;
			}
			messageCache[(type, message)] = found;
			return found;
		}

		internal static void Send(Behaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMessage(b.GetType(), message);
			if (m == null) return;
			object[] callArgs = m.GetParameters().Length == args.Length ? args : new object[m.GetParameters().Length];
			try
			{
				object result = m.Invoke(b, callArgs);
				if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (Exception e) { Report(e); }
		}

		// ---------------- lifetime ----------------
		internal static void ObjectCreated(GameObject go) => objects.Add(go);

		internal static void ComponentAdded(Component c)
		{
			if (!(c is Behaviour b)) return;
			behaviours.Add(b);
			if (suspended == 0 && c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabledFlag && !b.onEnableSent && b.gameObject.activeInHierarchy)
			{
				b.onEnableSent = true;
				Send(b, "OnEnable");
				QueueStart(b);
			}
		}

		static void QueueStart(Behaviour b)
		{
			if (b.started || b.startQueued) return;
			b.startQueued = true;
			startQueue.Add(b);
		}

		static void Sleep(Behaviour b)
		{
			if (!b.onEnableSent) return;
			b.onEnableSent = false;
			Send(b, "OnDisable");
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (suspended > 0) return;
			foreach (var g in PreOrder(go))
			{
				if (g.activeInHierarchy != active) continue;
				foreach (var c in g.components.ToList())
				{
					if (!(c is Behaviour b)) continue;
					if (active) Wake(b);
					else
					{
						Sleep(b);
						if (b is MonoBehaviour mb) StopCoroutines(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (suspended > 0 || !b.gameObject.activeInHierarchy) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		static IEnumerable<GameObject> PreOrder(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var g in PreOrder(child.gameObject)) yield return g;
		}

		/// <summary>Builds objects without waking them (a scene being built, a clone being filled).</summary>
		public static void Suspend() => suspended++;
		/// <summary>Ends a Suspend; then wakes every active object below the given roots, in hierarchy order.</summary>
		public static void Resume(IEnumerable<GameObject> roots)
		{
			suspended--;
			if (suspended > 0) return;
			foreach (var root in roots.ToList())
				if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (!obj) return;
			if (immediate) DoDestroy(obj);
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				var list = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (var o in list) DoDestroy(o);
			}
		}

		static void DoDestroy(Object obj)
		{
			if (obj.destroyed) return;
			// A Transform passed here destroys its whole game object, unlike Unity, which refuses
			// to destroy a Transform and logs an error instead.
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToList()) DoDestroy(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parentTf != null) go.transform.parentTf.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Transform) DoDestroy(((Transform)obj).gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Sleep(b);
				if (b is MonoBehaviour mb) StopCoroutines(mb);
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// ---------------- coroutines ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Report(new Exception("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!\n" + Environment.StackTrace));
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.waitUntil > Time.time) return;
			if (c.waitFor != null && !c.waitFor.done) return;
			c.waitFor = null;
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine other) { if (!other.done) { c.waitFor = other; return; } continue; }
				if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds - Time.deltaTime / 2;
				// Any other yielded value resumes the coroutine on the next frame, an
				// AsyncOperation included, unlike Unity, which resumes after an AsyncOperation
				// only once it is done.
				return;
			}
			c.done = true;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c != null) c.done = true;
		}
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in coroutines) if (c.owner == owner && c.root == routine) c.done = true;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		// ---------------- Instantiate ----------------
		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			Suspend();
			GameObject clone = CloneTree(src, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			var rtSrc = src.transform; var rt = clone.transform;
			rt.anchoredPosition = rtSrc.anchoredPosition; rt.sizeDelta = rtSrc.sizeDelta;
			if (parent != null) rt.SetParent(parent, false);
			Resume(new[] { clone });
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name unchanged, unlike Unity's Instantiate, which adds
			// "(Clone)" to the name of the top object it creates.
			var go = new GameObject(src.name) { selfActive = src.selfActive };
			map[src] = go;
			map[src.transform] = go.transform;
			CopyRect(src.transform, go.transform);
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				map[c] = copy;
				ComponentAdded(copy);
			}
			foreach (var child in src.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTf = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		static void CopyRect(RectTransform from, RectTransform to)
		{
			to.anchoredPosition = from.anchoredPosition; to.sizeDelta = from.sizeDelta; to.pivot = from.pivot;
			to.offsetMin = from.offsetMin; to.localScale = from.localScale;
		}

		/// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or
		/// [NonSerialized], of a type that Unity serializes.</summary>
		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Engine).Assembly)
						&& !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType, true))
						yield return f;
		}

		/// <summary>Unity serializes primitives, strings, enums, its objects and value types, [Serializable]
		/// types and UnityEvents, and one level of arrays or lists of these (not decimal, delegates or dictionaries).</summary>
		static bool Serializable(Type t, bool outer)
		{
			if (t.IsArray) return outer && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return outer && Serializable(t.GetGenericArguments()[0], false);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Engine).Assembly) return t.IsValueType || t == typeof(RectOffset);
			return !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
					return arr;
				case Events.UnityEventBase e: return e.CloneWith(o => map.TryGetValue(o, out var r) ? r : o);
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) copy.Add(Remap(item, map));
					return copy;
				default: return value;
			}
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal Coroutine waitFor;
		internal bool done;
	}

	public class YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
