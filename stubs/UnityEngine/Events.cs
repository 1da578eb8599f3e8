// Stand-in for the Unity engine: UnityEvent. Listeners wired in a scene (persistent: a target and a
// method name) are remapped into a clone by Instantiate; listeners added by code are not copied.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

		/// <summary>Wires a listener as a scene does: a public method of a target object, with the scene's
		/// fixed argument if it has one.</summary>
		public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));

		/// <summary>Whether anything listens: a scene's listener or one added by code.</summary>
		public bool HasListeners => persistent.Count > 0 || RuntimeListenerCount > 0;
		protected abstract int RuntimeListenerCount { get; }

		internal UnityEventBase CloneWith(Func<Object, Object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var (target, method, argument) in persistent) copy.persistent.Add((remap(target), method, argument));
			return copy;
		}

		protected void InvokePersistent(object[] args)
		{
			foreach (var (target, method, argument) in persistent.ToList())
			{
				if (!target) continue;
				object[] call = argument != null ? new[] { argument } : args;
				var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == call.Length)
					?? target.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Length == 0);
				m.Invoke(target, m.GetParameters().Length == 0 ? null : call);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		protected override int RuntimeListenerCount => listeners.Count;
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (var l in listeners.ToList()) l();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		protected override int RuntimeListenerCount => listeners.Count;
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (var l in listeners.ToList()) l(arg0);
		}
	}
}
