using UnityEngine;

/// <summary>
/// A point on a spline: the spline and the normalized parameter (0..1) along it.
/// </summary>
public interface ISplinePosition {
	Spline Spline { get; }
	float Parameter { get; }
	/// <summary>
	/// The world point on the spline, without any object offset.
	/// </summary>
	Vector3 Position { get; }
	Quaternion Rotation { get; }
	bool IsContained(SplineReference splineRef);
}
