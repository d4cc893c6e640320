// Plain stand-in for the Unity engine (UnityEngine.EventSystems event data), written for this project's scripts; not Unity's code.
namespace UnityEngine.EventSystems {
	public class BaseEventData {
		protected readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left, Right, Middle }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public InputButton button { get; set; }
	}

	public struct RaycastResult {
		public GameObject gameObject { get; set; }
		public Vector3 worldPosition;
	}
}
