using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises enterEvent and exitEvent when a pointer moves onto and off this object.
/// </summary>
public class Hoverable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public bool sendWorldPoint;
	public TouchEvent enterEvent = new TouchEvent();
	public TouchEvent exitEvent = new TouchEvent();

	public void OnPointerEnter(PointerEventData eventData) {
		enterEvent.Invoke(GetTouchData(eventData));
	}

	public void OnPointerExit(PointerEventData eventData) {
		exitEvent.Invoke(GetTouchData(eventData));
	}

	TouchData GetTouchData(PointerEventData eventData) {
		return new TouchData(gameObject, sendWorldPoint ? eventData.pointerCurrentRaycast.worldPosition : Vector3.zero, eventData.pointerId);
	}
}
