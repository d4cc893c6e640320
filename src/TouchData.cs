using UnityEngine;

/// <summary>
/// A pointer's touch of an object: the object, the world point hit (zero when not asked for) and
/// the EventSystem pointer id.
/// </summary>
public class TouchData {
	public GameObject gameObject;
	public Vector3 worldPoint;
	public int id;

	public TouchData(GameObject gameObject, Vector3 worldPoint, int id) {
		this.gameObject = gameObject;
		this.worldPoint = worldPoint;
		this.id = id;
	}
}
