using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pointer state by EventSystem pointer id, read from Input: -1, -2 and -3 are the left, right and
/// middle mouse buttons, other ids are touches by fingerId. A pointer that is gone keeps its last
/// known position.
/// </summary>
public class InputManager : SingletonBehavior<InputManager> {

	private Dictionary<int, PointerData> pointers = new Dictionary<int, PointerData>();

	public PointerData GetPointerData(int pointerId) {
		PointerData data;
		if (!pointers.TryGetValue(pointerId, out data)) {
			data = new PointerData();
			pointers.Add(pointerId, data);
		}
		if (pointerId < 0) {
			data.position = Input.mousePosition;
			data.pressed = Input.GetMouseButton(-1 - pointerId);
		} else {
			data.pressed = false;
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if (touch.fingerId == pointerId) {
					data.position = touch.position;
					data.pressed = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
				}
			}
		}
		return data;
	}

	public Vector2 GetPointerPosition(int pointerId) {
		return GetPointerData(pointerId).position;
	}

	/// <summary>
	/// True once the pointer is no longer pressed.
	/// </summary>
	public bool IsPointerUp(int pointerId) {
		return !GetPointerData(pointerId).pressed;
	}
}
