using System;
using UnityEngine;

/// <summary>
/// One straight piece of a path, lifted along the spline normal and projected to the screen:
/// x and y in pixels, z the distance from the camera. Crossings are found on the screen.
/// </summary>
public class SplineLine : IComparable<SplineLine> {
	/// <summary>
	/// None first; Perfect is the lowest hit, then a hit only within the fuzzy margin of this line,
	/// of the other line, or of both.
	/// </summary>
	public enum IntersectionType {
		None = 0,
		Perfect = 1,
		FuzzySelf = 2,
		FuzzyOther = 3,
		Fuzzy = 4
	}

	readonly Vector3 worldStart, worldEnd;
	/// <summary>
	/// The fuzzy thickness in line parameter units.
	/// </summary>
	readonly float margin;

	public Vector3 Start { get; private set; }
	public Vector3 End { get; private set; }
	public Vector3 Length { get { return End - Start; } }
	/// <summary>
	/// Screen bounds of the line stretched by its fuzzy margin at both ends.
	/// </summary>
	public Rect Bounds { get; private set; }
	public Rect WorldBounds { get; private set; }

	public SplineLine(Vector3 start, Vector3 end, Vector3 startNormal, Vector3 endNormal, float verticalOffset, float fuzzyThickness) {
		worldStart = start + startNormal * verticalOffset;
		worldEnd = end + endNormal * verticalOffset;
		var camera = MainCamera.Instance;
		Start = camera.WorldToScreenPoint(worldStart);
		End = camera.WorldToScreenPoint(worldEnd);
		var worldLength = Vector3.Distance(worldStart, worldEnd);
		margin = worldLength > 0f ? fuzzyThickness / worldLength : 0f;
		Bounds = MinMax(Start - Length * margin, End + Length * margin);
		WorldBounds = MinMax(worldStart, worldEnd);
	}

	static Rect MinMax(Vector3 a, Vector3 b) {
		return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
	}

	/// <summary>
	/// Crosses the two lines on the screen. The point is on this line, at its depth.
	/// </summary>
	public IntersectionType Intersect(SplineLine other, out Vector3 point) {
		point = Vector3.zero;
		Vector2 r = Length, s = other.Length, q = other.Start - Start;
		var denominator = r.x * s.y - r.y * s.x;
		if (denominator == 0f) { return IntersectionType.None; }
		var t = (q.x * s.y - q.y * s.x) / denominator;
		var u = (q.x * r.y - q.y * r.x) / denominator;
		if (t < -margin || t > 1f + margin || u < -other.margin || u > 1f + other.margin) { return IntersectionType.None; }
		point = Start + Length * t;
		bool onThis = t >= 0f && t <= 1f, onOther = u >= 0f && u <= 1f;
		if (onThis) { return onOther ? IntersectionType.Perfect : IntersectionType.FuzzyOther; }
		return onOther ? IntersectionType.FuzzySelf : IntersectionType.Fuzzy;
	}

	/// <summary>
	/// Orders by the left edge of the screen bounds, then the right edge.
	/// </summary>
	public int CompareTo(SplineLine other) {
		var c = Bounds.xMin.CompareTo(other.Bounds.xMin);
		return c != 0 ? c : Bounds.xMax.CompareTo(other.Bounds.xMax);
	}

	public void OnDrawGizmos() {
		Gizmos.DrawLine(worldStart, worldEnd);
	}
}
