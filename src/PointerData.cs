using UnityEngine;

/// <summary>
/// What InputManager knows of one pointer: its screen position in pixels (the last known one once
/// released) and whether it is pressed.
/// </summary>
public class PointerData {
	public Vector2 position;
	public bool pressed;
}
