// Plain stand-in for the Unity engine (UnityEngine.Component and Behaviour), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal bool awoken, running, started, startQueued;

		internal virtual bool Enabled { get { return true; } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;

		internal override bool Enabled { get { return enabledFlag; } }

		// As in Unity, a destroyed behaviour throws when asked.
		public bool enabled {
			get {
				if (destroyed) throw new MissingReferenceException("The object of type " + GetType().Name + " has been destroyed but you are still trying to access it.");
				return enabledFlag;
			}
			// Unlike the getter, and unlike Unity, the setter does not throw for a destroyed
			// behaviour.
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				Lifecycle.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return running; } }
	}
}
