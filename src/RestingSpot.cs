using UnityEngine;

/// <summary>
/// A place on a spline where a flock can rest; occupied while a flock rests or walks there.
/// </summary>
[RequireComponent(typeof(StayOnSpline))]
public class RestingSpot : MonoBehaviour {
	public bool occupied;
}
