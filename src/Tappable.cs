using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises downEvent and upEvent when a pointer presses and releases this object.
/// </summary>
public class Tappable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public bool sendWorldPoint;
	public TouchEvent downEvent = new TouchEvent();
	public TouchEvent upEvent = new TouchEvent();

	public void OnPointerDown(PointerEventData eventData) {
		downEvent.Invoke(GetTouchData(eventData));
	}

	public void OnPointerUp(PointerEventData eventData) {
		upEvent.Invoke(GetTouchData(eventData));
	}

	TouchData GetTouchData(PointerEventData eventData) {
		return new TouchData(gameObject, sendWorldPoint ? eventData.pointerCurrentRaycast.worldPosition : Vector3.zero, eventData.pointerId);
	}
}
