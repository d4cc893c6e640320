using System;

/// <summary>
/// Refers to a spline together with the splines below it in the hierarchy.
/// </summary>
[Serializable]
public class SplineReference {
	public Spline spline;

	public bool Contains(Spline s) {
		return spline != null && s != null && s.transform.IsChildOf(spline.transform);
	}
}
