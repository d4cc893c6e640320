// Plain stand-in for the Unity engine (UnityEngine.GameObject), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Each object keeps its components in a list and registers itself and each attached
	/// non-Transform component with Lifecycle, which later delivers their messages. Tags are plain
	/// strings here. Setting or searching for an unknown tag gives no error, so
	/// FindGameObjectWithTag returns null and FindGameObjectsWithTag an empty array. Unity instead
	/// throws a UnityException for a tag that is not defined.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			Attach(new Transform());
			Lifecycle.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy {
			get {
				for (var t = tr; t != null; t = t.parentT)
					if (!t.go.selfActive) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value) {
			if (selfActive != value) Lifecycle.ChangeHierarchy(tr, () => selfActive = value);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is Transform t) tr = t;
			else Lifecycle.components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
				return type.IsInstanceOfType(tr) ? tr : null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Serializer.ApplyDefaults(c);
			if (activeInHierarchy) Lifecycle.Awaken(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (var c in components)
				if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(tr, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list) {
			foreach (var c in t.go.components)
				if (c is T x) list.Add(x);
			foreach (var child in t.children)
				if (includeInactive || child.go.selfActive) Collect(child, includeInactive, list);
		}

		public T GetComponentInParent<T>() {
			for (var t = tr; t != null; t = t.parentT) {
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				received |= Lifecycle.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			var all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Lifecycle.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
