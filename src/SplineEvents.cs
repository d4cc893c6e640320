using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// On a spline: its shaping-started event, which the scene raises when the spline is being
/// shaped, and a notice when its crossings change.
/// </summary>
public class SplineEvents : MonoBehaviour {
	public UnityEvent shapingStarted;
	public UnityEvent intersectionsUpdated;

	public void ShapingStarted() {
		shapingStarted.Invoke();
	}

	public void AddShapingStarted(UnityAction action) {
		shapingStarted.AddListener(action);
	}

	public void RemoveShapingStarted(UnityAction action) {
		shapingStarted.RemoveListener(action);
	}

	public void IntersectionsUpdated() {
		intersectionsUpdated.Invoke();
	}
}
