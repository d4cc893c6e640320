/*
 * Forwards begin-drag, drag and end-drag events from this UI object to the nearest matching
 * handler on its parent or above, so dragging a child drives its ancestors' drag handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * Ignores the drag events and gives it to the parents
 */
public class PassDragEventsUp : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
	
	void Start () {
		
	}
	
	
	public void OnBeginDrag(PointerEventData eventData){
		// Needs a parent transform.
		ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
	}

	public void OnDrag(PointerEventData eventData){
		ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
	}

	public void OnEndDrag(PointerEventData eventData){
		ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
	}
}
