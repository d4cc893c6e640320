// Plain stand-in for the Unity engine (UnityEngine.EventSystems: UIBehaviour, EventSystem, BaseInputModule), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour { }

	// current is the first enabled EventSystem. Each frame it runs Process on the first active, enabled module
	// beside it that IsModuleSupported.
	public class EventSystem : UIBehaviour {
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public int pixelDragThreshold = 10;
		GameObject selected;

		static EventSystem() { EngineLoop.Reset += systems.Clear; }

		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

		protected virtual void OnEnable() { systems.Add(this); }

		protected virtual void OnDisable() { systems.Remove(this); }

		protected virtual void Update() {
			if (current != this) return;
			foreach (var module in GetComponents<BaseInputModule>())
				if (module.isActiveAndEnabled && module.IsModuleSupported()) {
					module.Process();
					return;
				}
		}
	}

	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour {
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		public abstract void Process();

		public virtual bool IsModuleSupported() { return true; }
	}
}
