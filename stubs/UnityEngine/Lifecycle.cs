// Plain stand-in for the Unity engine: the object registry, message dispatch and frame order behind EngineHost; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Lifecycle {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Component> pendingStart = new List<Component>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		const double Eps = 1e-5;

		internal class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal double at;
		}

		// A message is the most derived method of that name, at any access level; one argument is allowed when one is sent.
		static MethodInfo Find(Type type, string name, bool withArg) {
			var key = (type, name, withArg);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType) {
				foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && m == null || n == 1 && withArg) m = mi;
				}
			}
			methods[key] = m;
			return m;
		}

		internal static bool Send(Object target, string name) {
			return Call(target, Find(target.GetType(), name, false), null);
		}

		internal static bool Send(Object target, string name, object arg) {
			var m = Find(target.GetType(), name, true);
			return Call(target, m, m != null && m.GetParameters().Length == 1 ? new[] { arg } : null);
		}

		static bool Call(object target, MethodInfo m, object[] args) {
			if (m == null) return false;
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void SendToAll(string name, object arg) {
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (arg == null) Send(c, name); else Send(c, name, arg);
		}

		internal static void Register(ScriptableObject so) {
			assets.Add(so);
			Send(so, "Awake");
			if (so) Send(so, "OnEnable");
		}

		internal static void Awaken(Component c) {
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) {
				c.awoken = true;
				Send(c, "Awake");
			}
			Refresh(c);
		}

		// Runs OnEnable or OnDisable when the component's active-and-enabled state changed.
		internal static void Refresh(Component c) {
			bool on = c.awoken && !c.destroyed && c.Enabled && c.go.activeInHierarchy;
			if (on == c.running) return;
			c.running = on;
			if (!on) {
				Send(c, "OnDisable");
				return;
			}
			if (!c.started && !c.startQueued) {
				c.startQueued = true;
				pendingStart.Add(c);
			}
			Send(c, "OnEnable");
		}

		internal static void Subtree(Transform t, List<GameObject> into) {
			into.Add(t.go);
			foreach (var c in t.children) Subtree(c, into);
		}

		// Applies a change of activeSelf or parent, then wakes or disables what it switched on or off.
		internal static void ChangeHierarchy(Transform root, Action change) {
			var list = new List<GameObject>();
			Subtree(root, list);
			var was = list.ConvertAll(g => g.activeInHierarchy);
			change();
			for (int i = 0; i < list.Count; i++) {
				var g = list[i];
				bool now = g.activeInHierarchy;
				if (now == was[i]) continue;
				foreach (var c in g.components.ToArray()) {
					if (now) Awaken(c);
					else {
						Refresh(c);
						StopCoroutines(c);
					}
				}
			}
		}

		internal static void StopCoroutines(Component owner) {
			foreach (var co in coroutines)
				if (ReferenceEquals(co.owner, owner)) co.done = true;
		}

		internal static void Advance(Coroutine co) {
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) co.done = true;
			if (co.done) return;
			object y = co.routine.Current;
			co.frame = Time.frameCount;
			// Only WaitForSeconds, WaitForSecondsRealtime and WaitForFixedUpdate get special
			// waits. Any other yielded value, including WaitForEndOfFrame, a nested coroutine or
			// an IEnumerator, resumes like yield null on the next frame's Update pass. Unity
			// instead resumes WaitForEndOfFrame after the frame is rendered and waits for a nested
			// coroutine to finish.
			co.kind = 0;
			if (y is WaitForSeconds w) {
				co.kind = 1;
				co.until = Time.timeD + w.seconds;
			} else if (y is WaitForSecondsRealtime r) {
				co.kind = 2;
				co.until = Time.realD + r.seconds;
			} else if (y is WaitForFixedUpdate) co.kind = 3;
		}

		static void Resume(bool fixedStep) {
			foreach (var co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!co.owner) {
					co.done = true;
					continue;
				}
				bool ready = fixedStep ? co.kind == 3 : co.frame < Time.frameCount && (co.kind == 0
					|| co.kind == 1 && Time.timeD >= co.until - Eps || co.kind == 2 && Time.realD >= co.until - Eps);
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		static void RunInvokes() {
			foreach (var inv in invokes.ToArray()) {
				if (Time.timeD < inv.at - Eps || !invokes.Remove(inv) || !inv.owner) continue;
				if (!Send(inv.owner, inv.method))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		static void RunStarts() {
			while (pendingStart.Count > 0) {
				var batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (var c in batch) {
					c.startQueued = false;
					if (c.running && !c.started) {
						c.started = true;
						Send(c, "Start");
					}
				}
			}
		}

		static void Broadcast(string name) {
			foreach (var c in components.ToArray())
				if (c.running && c.started) Send(c, name);
		}

		internal static void Step(float dt) {
			Time.frameCount++;
			Time.unscaledDt = dt;
			Time.realD += dt;
			Time.dt = dt * Time.timeScale;
			Time.timeD += Time.dt;
			Input.BeginFrame();
			RunStarts();
			// Fixed steps repeat until fixed time catches up with game time, with no cap per
			// frame, whereas Unity limits the catch-up with Time.maximumDeltaTime. For example,
			// with timeScale 1, a Step of 1 second and fixedDeltaTime 0.02 runs 50 FixedUpdate
			// passes here in one frame.
			while (Time.fixedDeltaTime > 0 && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + Eps) {
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixed = true;
				try {
					Broadcast("FixedUpdate");
					Resume(true);
					EngineLoop.RaiseFixedStep(Time.fixedDeltaTime);
				} finally {
					Time.inFixed = false;
				}
			}
			EngineLoop.RaiseFrame(dt);
			Broadcast("Update");
			Resume(false);
			RunInvokes();
			Broadcast("LateUpdate");
			while (toDestroy.Count > 0) {
				var batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in batch)
					if (o) DestroyNow(o);
			}
		}

		static void Disable(Component c) {
			if (c.running) {
				c.running = false;
				Send(c, "OnDisable");
			}
			StopCoroutines(c);
		}

		static void Kill(Component c) {
			if (c.awoken) Send(c, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
		}

		internal static void DestroyNow(Object o) {
			if (o is GameObject go) {
				var p = go.tr.parentT;
				if (p != null) p.children.Remove(go.tr);
				go.tr.parentT = null;
				var list = new List<GameObject>();
				Subtree(go.tr, list);
				foreach (var g in list)
					foreach (var c in g.components.ToArray()) Disable(c);
				foreach (var g in list)
					foreach (var c in g.components.ToArray()) Kill(c);
				foreach (var g in list) {
					g.destroyed = true;
					objects.Remove(g);
				}
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component c) {
				Disable(c);
				Kill(c);
				c.go.components.Remove(c);
			} else {
				if (o is ScriptableObject so && assets.Remove(so)) {
					Send(so, "OnDisable");
					Send(so, "OnDestroy");
				}
				o.destroyed = true;
			}
		}

		// Scene teardown: every object gets OnDisable and OnDestroy, and the registry empties.
		internal static void TearDown() {
			foreach (var go in objects.ToArray())
				if (go && go.tr.parentT == null) DestroyNow(go);
			foreach (var so in assets.ToArray()) DestroyNow(so);
			objects.Clear();
			components.Clear();
			assets.Clear();
			coroutines.Clear();
			invokes.Clear();
			toDestroy.Clear();
			pendingStart.Clear();
		}
	}
}
