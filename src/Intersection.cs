using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crossing of one path (intersector) with another (other), or a free point on a path, such as
/// the start or target of a route search. Every walkable spline needs an Intersector.
/// </summary>
public class Intersection : ISplinePosition {
	static int instances;

	public readonly Intersector intersector;
	/// <summary>
	/// The same crossing as seen from the other path.
	/// </summary>
	public Intersection other;
	/// <summary>
	/// The parameter direction in which a walker passes through this switch (±1); 0 for free
	/// points.
	/// </summary>
	public int direction;
	/// <summary>
	/// The SplineLine.IntersectionType it was found as.
	/// </summary>
	public int type;

	readonly float parameter;
	readonly Vector3? position;
	readonly int id = ++instances;

	/// <summary>
	/// A free point on a path.
	/// </summary>
	public Intersection(float parameter, int direction, Intersector intersector) {
		this.parameter = parameter;
		this.direction = direction;
		this.intersector = intersector;
	}

	/// <summary>
	/// A stored crossing at the world point where it was found.
	/// </summary>
	public Intersection(float parameter, int direction, Intersector intersector, Vector3 position, Vector2 screenPosition, Intersection other = null) : this(parameter, direction, intersector) {
		this.position = position;
		this.other = other;
	}

	public Spline Spline { get { return intersector.spline; } }

	public float Parameter { get { return parameter; } }

	public Vector3 Position { get { return position.HasValue ? position.Value : Spline.GetPositionOnSpline(parameter); } }

	public Quaternion Rotation { get { return Spline.GetOrientationOnSpline(parameter); } }

	public bool IsContained(SplineReference splineRef) {
		return splineRef.Contains(Spline);
	}

	/// <summary>
	/// The crossings a walker can reach from here without passing another: for a free point the
	/// nearest on its path, for a crossing the other side and the next ones along its path.
	/// </summary>
	public IEnumerable<Intersection> GetNeighbours(bool ignoreDirection, bool checkVisibility) {
		var list = new List<Intersection>();
		if (!position.HasValue) {
			intersector.GetAdjacentIntersections(parameter, list, 0);
		} else {
			if (other != null) { list.Add(other); }
			var all = intersector.intersections;
			var i = all.IndexOfKey(parameter);
			if (i > 0 && (ignoreDirection || intersector.AllowDirection(-1))) { list.Add(all.Values[i - 1]); }
			if (i >= 0 && i < all.Count - 1 && (ignoreDirection || intersector.AllowDirection(1))) { list.Add(all.Values[i + 1]); }
		}
		// A path flagged invisible is never tested for visibility.
		if (checkVisibility) { list.RemoveAll(c => !c.intersector.invisble && !MainCamera.Instance.IsVisible(c, c.Position)); }
		return list;
	}

	/// <summary>
	/// Route cost to a neighbour: the length along this path times its cost factor, or the
	/// straight distance across to another path.
	/// </summary>
	public float DistanceTo(Intersection n) {
		if (n.intersector == intersector) {
			var s = Spline;
			return Mathf.Abs(s.ConvertNormalizedParameterToDistance(n.parameter) - s.ConvertNormalizedParameterToDistance(parameter)) * intersector.CostFactor;
		}
		return Vector3.Distance(Position, n.Position);
	}

	public bool AllowDirection(int dir) {
		return dir == 0 || direction == 0 || System.Math.Sign(dir) == direction;
	}

	/// <summary>
	/// Unique per object: route points are keyed by it, and two points at one parameter must stay
	/// apart.
	/// </summary>
	public override int GetHashCode() {
		return id;
	}
}
