// Plain stand-in for the Unity engine (UnityEngine.Events: UnityEvent, UnityAction), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Runtime listeners only. They run in the order added; adding twice calls twice; RemoveListener removes every
	// listener equal to the given one (same target and method); Invoke runs on a copy, so changes made while it
	// runs count from the next Invoke.
	[Serializable]
	public abstract class UnityEventBase {
		[NonSerialized] readonly List<Delegate> calls = new List<Delegate>();

		protected void AddCall(Delegate call) { calls.Add(call); }

		protected void RemoveCall(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }

		protected Delegate[] Calls() { return calls.ToArray(); }

		public void RemoveAllListeners() { calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke() {
			foreach (UnityAction call in Calls()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in Calls()) call(arg0);
		}
	}
}
