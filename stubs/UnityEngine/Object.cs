// Plain stand-in for the Unity engine (UnityEngine.Object), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int lastId;
		readonly int id = ++lastId;
		string objName = "";
		internal bool destroyed;

		public string name {
			get { var c = this as Component; return c != null && (object)c.go != null ? c.go.name : objName; }
			set { var c = this as Component; if (c != null && (object)c.go != null) c.go.name = value; else objName = value; }
		}

		/// <summary>
		/// Ids here start at 1 and only grow, whereas Unity gives objects created at runtime
		/// negative ids.
		/// </summary>
		public int GetInstanceID() { return id; }

		public override string ToString() {
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		static bool Same(Object a, Object b) {
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Serializer.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Serializer.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Serializer.Clone(original, null, true, position, rotation);
		}

		public static void Destroy(Object obj) {
			if (obj) Lifecycle.toDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (obj) Lifecycle.DestroyNow(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (var go in Lifecycle.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (var c in go.components)
					if (c is T t) found.Add(t);
			}
			foreach (var so in Lifecycle.assets)
				if (so is T t) found.Add(t);
			return found.ToArray();
		}
	}
}
