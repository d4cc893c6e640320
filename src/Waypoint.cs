using UnityEngine;

/// <summary>
/// One point of a route. Everything derived from the route is computed on read, because routes
/// are moved after they are built.
/// </summary>
public class Waypoint : SplinePosition {
	/// <summary>
	/// The next waypoint of the route; null marks the target.
	/// </summary>
	public Waypoint next;

	/// <summary>
	/// The crossing this waypoint was made from, or null.
	/// </summary>
	public Intersection intersection { get; private set; }
	public Intersector intersector { get; private set; }

	public Waypoint(Spline spline, float parameter) : base(spline, parameter) {
		intersector = spline.GetComponent<Intersector>();
	}

	/// <summary>
	/// Copies spline and parameter; takes the crossing of an Intersection, a route point or
	/// another waypoint, but not its next.
	/// </summary>
	public Waypoint(ISplinePosition position) : base(position) {
		var waypoint = position as Waypoint;
		var routePoint = position as RouteFinder.RoutePoint;
		intersection = waypoint != null ? waypoint.intersection : routePoint != null ? routePoint.intersection : position as Intersection;
		intersector = intersection != null ? intersection.intersector : Spline.GetComponent<Intersector>();
	}

	public bool transitional { get { return intersector != null && intersector.transitional; } }

	public bool IsTarget { get { return next == null; } }

	public bool IsSwitchPoint { get { return next != null && next.Spline != Spline; } }

	/// <summary>
	/// The parameter to walk to on this spline: the next waypoint's when it is on the same spline,
	/// otherwise this one's.
	/// </summary>
	public float targetParameter { get { return next != null && next.Spline == Spline ? next.Parameter : Parameter; } }

	/// <summary>
	/// The walking sign on this spline; 0 at switch points and the target.
	/// </summary>
	public int MoveDirection { get { return System.Math.Sign(targetParameter - Parameter); } }

	/// <summary>
	/// Like MoveDirection, but a switch point gives the walking sign on the spline it leads to.
	/// </summary>
	public int Direction { get { return IsSwitchPoint ? next.Direction : MoveDirection; } }

	/// <summary>
	/// Signed z distance to the next waypoint; 0 at the target.
	/// </summary>
	public float Depth { get { return next == null ? 0f : next.Position.z - Position.z; } }

	public float DepthDirection { get { return Depth * Direction; } }

	public bool SwitchQuickly(float threshold) {
		return Mathf.Abs(Depth) < threshold;
	}
}
