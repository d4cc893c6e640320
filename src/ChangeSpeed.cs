using UnityEngine;

/// <summary>
/// On a spline: scales the walking speed of movers on it and the cost of routes along it.
/// </summary>
public class ChangeSpeed : MonoBehaviour {
	public float speedFactor = 1f;
	public float costFactor = 1f;
}
