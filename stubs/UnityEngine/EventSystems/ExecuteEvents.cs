// Plain stand-in for the Unity engine (UnityEngine.EventSystems: ExecuteEvents and the handler interfaces), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);

		// The components of an active target that implement T and are enabled (non-Behaviours always count).
		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler {
			var found = new List<T>();
			if (target == null || !target.activeInHierarchy) return found;
			foreach (var c in target.GetComponents<Component>()) {
				var b = c as Behaviour;
				if (c is T h && (b == null || b.isActiveAndEnabled)) found.Add(h);
			}
			return found;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			var handlers = Handlers<T>(target);
			// In this stub, a handler that throws ends the loop and the exception reaches the
			// caller; Unity's Execute catches the exception for each handler, logs it with
			// Debug.LogException and goes on to the next handler.
			foreach (var h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler {
			var target = GetEventHandler<T>(root);
			if (target != null) Execute(target, eventData, callbackFunction);
			return target;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}
	}
}
