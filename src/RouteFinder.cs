/*
 * Finds a path along splines from this object's current spline position to a tapped or given
 * target and stores it as a linked list of waypoints. BuildGraph clears the shared routePoints
 * dictionary, rebuilds it by walking intersection neighbours recursively from the anchor's
 * parameter and skipping blocked, unusable or off-screen ones, then links each candidate target
 * into that graph. A Dijkstra-style pass over routePoints fills each point's distance and
 * previous, and GetRouteTo follows previous back from the target. Awake must run first, since it
 * creates route and the intersector filter that SearchRoute and MaxScreenDistance rely on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

[RequireComponent(typeof(SplineAligned))]
public class RouteFinder : MonoBehaviour {
    /// <summary>
    /// Snapshot of the last built graph, used only for gizmos; stays null until BuildGraph first
    /// runs.
    /// </summary>
    private List<RoutePoint> debugRoutePoints;

    /// <summary>
    /// Created in Awake, so MaxScreenDistance reads or writes nothing usable before then.
    /// </summary>
    private Intersector.Filter intersectorFilter;

    /// <summary>
    /// Read once in Awake and multiplied by Screen.height, e.g. 0.25 on a 1080-pixel screen gives
    /// 270 pixels; later changes only take effect through MaxScreenDistance.
    /// </summary>
    [Range(0, 1)]
    [Tooltip("How far the found target is allowed to be from the tap point [In percent of screen height]")]
    public float maxTapToTargetDistanceFactor = 0.25f;

    [Tooltip("Raycast to intersections to check if the intersection is currently visible and only then use it")]
    public bool checkIntersectionVisibility = true;

    [Tooltip("If the target on the closest spline it's reachable, continue searching further away targets, ordered by distance")]
    public bool checkAllTargetsInRange = true;

    [Tooltip("Make sure every waypoint is inside the current screen constraints")]
    public bool stayOnScreen = false;

    // state
    private Dictionary<int, RoutePoint> routePoints = new Dictionary<int, RoutePoint>();
    /// <summary>
    /// Positions excluded from routes; each graph build tests them with AnyBetween, so a change
    /// affects only the next search. Being a HashSet, adding the same block twice is a no-op.
    /// </summary>
    private HashSet<ISplinePosition> blocks = new HashSet<ISplinePosition>();

    public SplineAligned SplineAnchor {
        get;
        set;
    }

    public LinkedList<Waypoint> route {
        get;
        set;
    }

    public Waypoint StartPoint {
        get {
            return route.Count == 0 ? null : route.First.Value;
        }
    }

    public Waypoint Target {
        get {
            return route.Count == 0 ? null : route.Last.Value;
        }
    }

    public float MaxScreenDistance {
        get {
            return intersectorFilter.maxScreenDistance;
        }
        set {
            intersectorFilter.maxScreenDistance = value;
        }
    }

    /// <summary>
    /// The filter's distance is fixed in pixels here from the screen height at startup.
    /// </summary>
    private void Awake() {
        SplineAnchor = GetComponent<SplineAligned>();
        route = new LinkedList<Waypoint>();

        float oneTapMaxDistance = maxTapToTargetDistanceFactor * Screen.height;
        intersectorFilter = new Intersector.Filter(oneTapMaxDistance, tag, true, false, Vector2.one);
    }

    /// <summary>
    /// Edges are drawn per neighbours list, so a link that exists in one direction only is still
    /// drawn once.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if(debugRoutePoints == null) return; 
        Gizmos.color = Color.blue;

        foreach(RoutePoint point in debugRoutePoints) {
            Gizmos.DrawSphere(point.Position, 0.25f);
            foreach(RoutePoint neighbour in point.neighbours) {
                Gizmos.DrawLine(point.Position, neighbour.Position);
            }
        }
    }

    // Add a ISplinePosition which should not be part of the current road.
    public void AddBlock(ISplinePosition block) {
        blocks.Add(block);
    }

    public void RemoveBlock(ISplinePosition block) {
        blocks.Remove(block);
    }

    /// <summary>
    /// Figuures out traps targets for the x/y oordinates on the screen
    /// /// </summary>
    /// <returns><c>true</c>, if route was found, <c>false</c> otherwise.</returns>
    /// <param name="screenPoint">Touch point on screen</param>
    public bool SearchRoute(Vector2 screenPoint) {
        // Candidates come from the Intersector on the spline the anchor currently follows.
        Intersector intersector = SplineAnchor.Spline.GetComponent<Intersector>();

        // With checkAllTargetsInRange, every filtered candidate is tried in the returned order;
        // otherwise only the closest one, and a null result returns false without touching route.
        if(checkAllTargetsInRange) {
            var possibleTargets = intersector.OrderByClosestTo(screenPoint, intersectorFilter);
            return SearchRoute(possibleTargets.Values);
        } else {
            var possibleTarget = intersector.FindClosestTo(screenPoint, intersectorFilter);
            return possibleTarget != null && SearchRoute(possibleTarget);
        }
    }
   
    public bool SearchRoute(ISplinePosition target) {
        var collection = new List<ISplinePosition>(1);
        collection.Add(target);
        return SearchRoute(collection);
    }

    // Search through the possible targets, to see if its reachable. First reachable target will be used
    public bool SearchRoute(IEnumerable<ISplinePosition> possibleTargets) {
        List<RoutePoint> reachableTargets = null;
        // returnSorted is false, so the list keeps the input order and index 0 is the first
        // reachable candidate, e.g. the one closest to the tap.
        bool found = SearchRoute(possibleTargets, out reachableTargets, false);

        if(found) {
            // Valid because BuildGraph only stops once every reachable target is settled, so
            // previous links reach back to the start.
            RouteTo(reachableTargets[0]);
        } else {
            // On failure the route becomes a single waypoint for the first candidate, so
            // StartPoint and Target both return it; with no candidates the route stays empty.
            // possibleTargets is enumerated a second time here.
            route.Clear();
            var enumerator = possibleTargets.GetEnumerator();
            if(enumerator.MoveNext()) {
                var waypoint = new Waypoint(enumerator.Current); // also used in queued taps later on
                route.AddFirst(waypoint);
            }
        }

        return found;
    }

    // reachable targets can bei 1..n, ordered by distance
    public bool SearchRoute(IEnumerable<ISplinePosition> possibleTargets, out List<RoutePoint> reachableTargets, bool returnSorted = false) {

        List<RoutePoint> rPossibleTargets = new List<RoutePoint>();
        foreach(ISplinePosition target in possibleTargets) {
            // Each candidate is wrapped as an Intersection on its own spline so it can share the
            // graph's key and neighbour logic.
            var targetIntersection = new Intersection(target.Parameter, 0, target.Spline.GetComponent<Intersector>());
            rPossibleTargets.Add(new RoutePoint(targetIntersection));
        }

        reachableTargets = BuildGraph(rPossibleTargets, returnSorted);
        return reachableTargets.Count > 0;
    }

    /// <summary>
    /// Builds up a graph starting from the current position, collection the intersections on their way.
    /// </summary>
    private List<RoutePoint> BuildGraph(IEnumerable<RoutePoint> possibleTargets = null, bool returnSorted = false, bool fullEvaluation = false) {
        // The start node sits at the anchor's current parameter; all RoutePoints are new each
        // build, so distance and previous begin as Infinity and null.
        RoutePoint routePoint = new RoutePoint(new Intersection(SplineAnchor.Parameter, 0, SplineAnchor.Spline.GetComponent<Intersector>()));

        routePoints.Clear();
        CollectRoutePoints(routePoint);

        List<RoutePoint> reachableTargets = new List<RoutePoint>();

        if(possibleTargets != null) {
            foreach(RoutePoint target in possibleTargets) {
                if(stayOnScreen && !Camera.main.Contains(target.Position)) 
                    continue;

                // A direct link is considered only when the target shares the start's Intersector.
                bool addTarget = routePoint.intersector == target.intersector;

                // handle obstacles in the middle
                if(addTarget) {
                    // An existing neighbour of the start lying between start and target rules out
                    // the direct link; the target may still be attached through ConnectPoint
                    // below.
                    if(routePoint.neighbours.AnyBetween(routePoint, target)) {
                        addTarget = false;
                    } else if(blocks.AnyBetween(routePoint, target)) {
                        addTarget = false;
                    }
                }

                if(addTarget) {
                    routePoint.neighbours.Add(target);
                    // AddRoutePoint uses Dictionary.Add, so a target whose key matches an already
                    // collected point throws.
                    AddRoutePoint(target);
                    reachableTargets.Add(target);
                } else if(ConnectPoint(target)) {
                    reachableTargets.Add(target);
                }
            }
        }
        // Taken before the search loop removes entries from routePoints.
        debugRoutePoints = new List<RoutePoint>(routePoints.Values);

        // no need to go further if even the nearest target is not reachable
        if(reachableTargets.Count == 0 && !fullEvaluation) {
            return reachableTargets;
        }
            

        // Sorted mode fills the empty list as targets are settled, i.e. by increasing path
        // distance; otherwise the copy keeps input order and survives the removals below.
        List<RoutePoint> resultTargets = returnSorted ?
            new List<RoutePoint>(reachableTargets.Count) :  // just create a new list for sorting
            new List<RoutePoint>(reachableTargets);         // create a sublist of all reachable targets, to not sort the original list

        // Trace all possible routes from start to end
        routePoint.distance = 0f;

        // Each pass settles the unsettled point with the smallest distance, found by a linear
        // scan, so the loop costs roughly the square of the point count.
        while(routePoints.Count > 0) {
            RoutePoint nearest = ClosestRoutePoint();

            // A target removed here has its final shortest distance and previous link.
            if(reachableTargets.Remove(nearest)) {
                if(returnSorted)
                    resultTargets.Add(nearest);
                
                // Stops once every reachable target is settled unless a full evaluation was
                // requested.
                if(!fullEvaluation && reachableTargets.Count == 0)
                    break;
            }

            routePoints.Remove(nearest.Key);         

            foreach(RoutePoint neighbour in nearest.neighbours) {

                // Settled points are skipped; their distances are already final.
                if(!routePoints.ContainsKey(neighbour.Key)) {
                    continue;
                }

                // Relaxation: if nearest has distance 3 and the edge is 2, alt is 5, replacing an
                // Infinity or any larger value and pointing previous at nearest.
                float alt = nearest.distance + nearest.Distance(neighbour);

                if(alt < neighbour.distance) {
                    neighbour.previous = nearest;
                    neighbour.distance = alt;
                }
            }
        }

        return resultTargets;
    }

    private void RouteTo(RoutePoint target) {
        route = GetRouteTo(target);
    }

    // walks build the path back.
    public LinkedList<Waypoint> GetRouteTo(RoutePoint target) {
        // Local list shadowing the route property; the caller decides whether to store it.
        var route = new LinkedList<Waypoint>();

        RoutePoint cursor = target;

        Waypoint previous = null;
        // Walks previous links from the target to the start, whose previous is null. AddFirst
        // makes the list run start to target, e.g. for S→A→T: T is added, then A with next = T,
        // then S with next = A.
        do {
            Waypoint wp = cursor.GetWaypoint();
            wp.next = previous;
            route.AddFirst(wp);

            previous = wp;
            cursor = cursor.previous;

        } while(cursor != null);

        return route;
    }

    // pick the closest routePoint from the left ones
    private RoutePoint ClosestRoutePoint() {
        // Returns null when routePoints is empty or every remaining distance is Infinity.
        RoutePoint closest = null;
        float minDistance = Mathf.Infinity;

        foreach(RoutePoint routePoint in routePoints.Values) {
            if(routePoint.distance < minDistance) {
                minDistance = routePoint.distance;
                closest = routePoint;
            }
        }
        return closest;
    }

    // Recursivley collects all the routepoints through the intersections
    private void CollectRoutePoints(RoutePoint routePoint) {
        // Added before visiting neighbours so that cycles find the point already present and do
        // not recurse again.
        AddRoutePoint(routePoint);

        foreach(Intersection neighbour in routePoint.intersection.GetNeighbours(false, checkIntersectionVisibility)) {
            // automatically checks for blocking intersections
            if(!neighbour.intersector.CanUse(this))
                continue;
            // Uses the same hash key as AddRoutePoint, so an intersection reached twice maps to
            // one RoutePoint.
            bool isNew = !routePoints.ContainsKey(neighbour.GetHashCode());
            var neighbourPoint = isNew ? new RoutePoint(neighbour) : routePoints[neighbour.GetHashCode()];
           
            if(blocks.AnyBetween(routePoint, neighbourPoint))
                continue;

            // make sure every waypoint is inside the current screen constraints
            if(stayOnScreen && !Camera.main.Contains(neighbourPoint.Position))
                continue;

            // The edge is added even for existing points; only new points are explored further.
            routePoint.neighbours.Add(neighbourPoint);

            if(isNew) {
                CollectRoutePoints(neighbourPoint); // recursion
            }         
        }
    }

    // Try to find current target in the route graph and connect it with the adjacent point
    private bool ConnectPoint(RoutePoint routePoint) {
        bool reachable = false;
        // Edges point from existing graph points into the target, so the target can be reached but
        // is never passed through; its own neighbours list stays empty.
        foreach(Intersection neighbour in routePoint.intersection.GetNeighbours(false, checkIntersectionVisibility)) {
            RoutePoint neighbourPoint;
            bool isNeighbourExistent = routePoints.TryGetValue(neighbour.GetHashCode(), out neighbourPoint);
            if(isNeighbourExistent && !blocks.AnyBetween(routePoint, neighbourPoint)) {
                neighbourPoint.neighbours.Add(routePoint);
                reachable = true;
            }
        }

        // Unconnected targets are left out of routePoints, so the search never visits them.
        if(reachable)
            AddRoutePoint(routePoint);
        
        return reachable;
    }

    private void AddRoutePoint(RoutePoint routePoint) {
        // Throws on a duplicate key rather than replacing the existing point.
        routePoints.Add(routePoint.intersection.GetHashCode(), routePoint);
    }

    //(Note quite happy with it, since it modifies a lot of states from different objects)
    public void PostProcessRoute(LinkedList<Waypoint> rawRoute, MoveOnSpline mover) {
        // Remove useless waypoints
        if(rawRoute.First == null || !mover.UseSmoothSwitch)
            return;

        // The first waypoint is never removed or shifted; the loop begins at the second.
        var node = rawRoute.First.Next;     //start at index 1

        while(node != null) {
            Spline current = node.Value.Spline;
            Spline previous = node.Previous == null ? null : node.Previous.Value.Spline;
            Spline next = node.Next == null ? null : node.Next.Value.Spline;

            // all waypoints are on the same spline - cut out the middle
            if(current == previous && current == next) {
                node.Previous.Value.next = node.Next.Value;
                node = node.Next;
                rawRoute.Remove(node.Previous);

            // it it is a switch point
            } else {
                /*
                 * Possible smooth switch situations, with splines 1-3 (each lower case character starts on spline 1, ends on 4) and switch points a-c
                 *    
                 *    <<<<<
                 *   /     \     1     2     3
                 *  a ------.............b.............--------c
                 *   \     /             \             /
                 *    >>>>>               ..............d
                 *                          \          /
                 *                           ..........
                 *                             4
                 */
                if(node.Value.IsSwitchPoint) {
                    // Offsets are applied only to switches that are not taken quickly under the
                    // mover's threshold.
                    if(!node.Value.SwitchQuickly(mover.QuickSwitchThreshold)) {
                        float endSplineDepth = node.Value.Depth;

                        float smoothSwitchDuration = mover.SmoothSwitchDuration(endSplineDepth);
                        // A duration of zero or less means no leap and therefore no offset.
                        float leapDistance = (smoothSwitchDuration > 0) ? mover.LeapDistance(endSplineDepth) : 0f;

                        // The leap is split evenly: a leap of 4 shifts the switch waypoint by 2
                        // and the following waypoint by 2.
                        float xJumpDistance = leapDistance / 2f;
                        float yJumpDistance = leapDistance / 2f;

                        // node.Previous exists here because the loop starts at the second node.
                        int lastDirection = node.Previous.Value.Direction;
                        int direction = node.Value.Direction;

                        bool oppositeDirection = (lastDirection != direction);
                        bool switchAllowed = node.Value.intersection.AllowDirection(-lastDirection);

                        // Same direction negates lastDirection; opposite directions keep it.
                        lastDirection *= oppositeDirection ? +1 : -1;

                        // Exactly one of oppositeDirection and a disallowed reverse direction
                        // flips both signs by the sign of the end depth. Trace: both directions 1
                        // and switch allowed gives false, so lastDirection is -1 and the offsets
                        // are -2 and +2 for a leap of 4.
                        if(oppositeDirection ^ !switchAllowed) {
                            int valueSign = System.Math.Sign(endSplineDepth);

                            lastDirection *= valueSign;
                            direction *= valueSign;
                        }

                        node.Value.Distance += xJumpDistance * lastDirection;
                        // Expects a waypoint after every switch point.
                        node.Next.Value.Distance += yJumpDistance * direction;
                    }

                } else if (node.Value.IsTarget) {
                    // Vector2 is a value type, so shrinking this copy leaves the intersector's
                    // limits unchanged.
                    Vector2 limitsDistance = node.Value.intersector.limitsDistance;

                    limitsDistance[0] += mover.approachLimitDistance;
                    limitsDistance[1] -= mover.approachLimitDistance;

                    // Limits (0, 10) with an approach distance of 2 become (2, 8), so a distance
                    // of 9 is clamped to 8; when the shrunk range inverts, a value derived from
                    // the shifted lower limit and Difference() is used.
                    if(limitsDistance[0] <= limitsDistance[1]) {
                        node.Value.Distance = Mapping.Clamped(node.Value.Distance, limitsDistance);
                    } else {
                        node.Value.Distance = limitsDistance[0] + limitsDistance.Difference() / 2f;
                    }
                   
                }
                node = node.Next;
            }
        }
    }

    /// <summary>
    /// Just logs the waypoints in the route
    /// </summary>
    public void PrintRoute() {
        UnityDebugger.Debugger.Log("Route:", null);
        foreach(var waypoint in route) {
            UnityDebugger.Debugger.Log(waypoint.ToString(), null);
        }
    }

    /// <summary>
    /// Graph node wrapping an Intersection; neighbours are outgoing edges, while distance and
    /// previous hold the shortest-path state for one BuildGraph run.
    /// </summary>
    public class RoutePoint : ISplinePosition {
        public Intersection intersection {
            get;
            private set;
        }

        public List<RoutePoint> neighbours;
        public float distance;
        public RoutePoint previous; // "shortestpath" going backwards

        public RoutePoint(Intersection intersection) : base() {
            this.intersection = intersection;
            // The capacity is only an initial size; the list grows as needed.
            this.neighbours = new List<RoutePoint>(3); // most of the time only 3 intersections
            // Infinity marks an unreached point; BuildGraph sets the start to 0.
            this.distance = Mathf.Infinity;
            this.previous = null;
        }

        public Intersector intersector {
            get { return intersection.intersector; }
        }

        #region ISplinePosition
        public Spline Spline {
            get {
                return intersection.Spline;
            }
        }

        public float Parameter {
            get {
                return intersection.Parameter;
            }
        }

        /// <summary>
        /// Position is evaluated on the intersector's spline at this point's parameter.
        /// </summary>
        public Vector3 Position {
            get {
                return intersector.spline.GetPositionOnSpline(Parameter);
            }
        }

        public Quaternion Rotation {
            get {
                return intersector.spline.GetOrientationOnSpline(Parameter);
            }
        }
        #endregion

        public bool IsContained(SplineReference splineRef) {
            return intersection.IsContained(splineRef);
        }

        /// <summary>
        /// Matches the key AddRoutePoint stores under, so BuildGraph removes and looks up the right
        /// entry.
        /// </summary>
        public int Key { // DUPLICATE of intersection.GetHashCode() !!!
            get {
                return intersection.GetHashCode();
            }
        }

        /// <summary>
        /// Edge weight for the shortest-path relaxation.
        /// </summary>
        public float Distance(RoutePoint neighbour) {
            return intersection.DistanceTo(neighbour.intersection);
        }

        /// <summary>
        /// A new Waypoint is created on every call, so the returned objects are not shared between
        /// routes.
        /// </summary>
        public Waypoint GetWaypoint() {
            Waypoint wp = new Waypoint(intersection);
            return wp;
        }

        public override string ToString() {
            return ISplinePositionExtension.ToString(this);
        }
    }
}
