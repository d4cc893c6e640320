/*
 * Keeps, for a spline, the points where it meets neighbouring splines, and answers screen-space
 * picking queries against all such splines. UpdateData drives the work for each object: the
 * subclass rebuilds geometry, the bounds rect is refreshed, stale links are dropped on this object
 * and on its neighbours, and the subclass then finds new intersections. Each intersection is
 * stored as a pair of Intersection objects that point at each other. They are kept sorted by
 * spline parameter, so adjacent ones can be found on either side of a position. The static
 * FindClosest and OrderByClosest project a screen point onto each candidate spline, and they share
 * grow-only buffers between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityDebugger;

[RequireComponent(typeof(Spline))]
public abstract class Intersector : PoolActive<Intersector> {

    /// <summary>
    /// Holds a screen-space rect when GameController's ProjectedIntersections is on and a
    /// world-space XY rect otherwise. worldBounds and ScreenRect convert between the two forms.
    /// Overlaps compares the raw rects, so both objects must be stored in the same mode.
    /// </summary>
    private Rect bounds;

    [SerializeField]
    [Tooltip("If this is not empty, the spline can only be used by objects that have this tag")]
    private string exclusiveForTag = string.Empty;

    [HideInInspector]
    public List<Intersector> neighbours = new List<Intersector>();

    public Direction direction;

    [HideInInspector]
    public SortedList<float, Intersection> intersections = new SortedList<float, Intersection>();

    public bool transitional;

    public bool jump;

    public bool invisble;

    public bool useLeftMeshLimit = true;

    public bool useRightMeshLimit = true;

    public Vector2 intersectorLimits = new Vector2(0, 1);

    [Tooltip("If this value is positive, it will override the factor from SplineSelector for this Intersector")]
    public float maxDistanceFactorAboveSpline = -1f;

    public Subscription updateIntersectionsOn;

    protected SplineEvents splineEvents;
    protected CameraMan cameraMan;
    private ChangeSpeed speed;
    private GameController gameController;
    private MainCamera resolutionSource;
    private Action<Vector2, Vector2> resolutionChanged;

    #region Properties
    /// <summary>
    /// In projected mode the stored rect is already on screen; otherwise it is turned into Bounds
    /// at this object's depth and then projected.
    /// </summary>
    protected Rect ScreenRect {
        get {
            if (GameController.Instance.ProjectedIntersections)
                return bounds;
            return MainCamera.Instance.BoundsToScreenRect(this.bounds.ToBounds(transform.position.z));
        }
    }

    /// <summary>
    /// Getter and setter mirror each other, so assigning world Bounds stores whichever form the
    /// current mode keeps.
    /// </summary>
    protected Bounds worldBounds {
        get {
            if (GameController.Instance.ProjectedIntersections)
                return MainCamera.Instance.RectToWorldBounds(this.bounds, transform.position.z);
            return this.bounds.ToBounds(transform.position.z);
        }
        set {
            if (GameController.Instance.ProjectedIntersections)
                this.bounds = MainCamera.Instance.BoundsToScreenRect(value);
            else
                this.bounds = value.ToRect();
        }
    }

    public Spline spline { get; protected set; }

    public bool initialized { get; private set; }

    /// <summary>
    /// Normalized spline parameters, written only by SyncLimits. RoadIntersector casts its rays
    /// from the points at these two values, and picking clamps to them.
    /// </summary>
    public Vector2 limits { get; private set; }
    public Vector2 limitsDistance {
        get {
            var t = limits;
            t[0] = spline.ConvertNormalizedParameterToDistance(t[0]);
            t[1] = spline.ConvertNormalizedParameterToDistance(t[1]);
            return t;
        }
    }
    public float Length {
        get { return limitsDistance.Difference(); }
    }

    protected bool MovingCamera {
        get { return cameraMan != null && cameraMan.isActiveAndEnabled; }
    }

    public float SpeedFactor {
        get { return speed == null ? 1 : speed.speedFactor; }
    }

    public float CostFactor {
        get { return speed == null ? 1 : speed.costFactor; }
    }
    #endregion

    /// <summary>
    /// Clamps the lower value first, so an inverted pair collapses: (0.7, 0.3) gives 0.3 for the
    /// first value and then 0.3 for the second. SyncLimits then runs so that limits follows
    /// inspector edits.
    /// </summary>
    private void OnValidate() {
        intersectorLimits[0] = Mathf.Clamp(intersectorLimits[0], 0, intersectorLimits[1]);
        intersectorLimits[1] = Mathf.Clamp(intersectorLimits[1], intersectorLimits[0], 1);
        SyncLimits();
    }

    private void SyncLimits() {
        var mesh = GetComponent<SplineMeshHill>();
        // Only a mesh split by spline parameter supplies segment bounds. Each side takes the mesh
        // value when its use flag is set and the inspector value otherwise.
        bool meshSplitting = mesh != null && mesh.splitMode == SplineMeshHill.SplitMode.BySplineParameter;
        limits = new Vector2(meshSplitting && useLeftMeshLimit ? mesh.segmentStart : intersectorLimits[0],
                             meshSplitting && useRightMeshLimit ? mesh.segmentEnd : intersectorLimits[1]);
    }

    protected virtual void Awake () {
        spline = GetComponent<Spline> ();
        SyncLimits();

        cameraMan = MainCamera.Instance.GetComponent<CameraMan>();
        splineEvents = GetComponent<SplineEvents>();
        speed = GetComponent<ChangeSpeed>();

        gameController = GameController.Instance;
        // Geometry and intersections are rebuilt after every camera move and every resolution
        // change, since screen rects and projected hits depend on the camera.
        gameController.cameraMoveDone.AddListener(UpdateData);
        // Kept in a field so OnDestroy can remove the same delegate instance; removing a freshly
        // built lambda would match nothing.
        resolutionChanged = (_, __) => UpdateData();
        resolutionSource = MainCamera.Behaviour;
        resolutionSource.onResolutionChange += resolutionChanged;
    }

    /// <summary>
    /// The listeners go with this path, so the controller and camera that stay never call it again.
    /// Those subscribed to are kept, so no lookup runs while a level unloads.
    /// </summary>
    protected virtual void OnDestroy() {
        if (gameController != null)
            gameController.cameraMoveDone.RemoveListener(UpdateData);
        if (resolutionSource != null)
            resolutionSource.onResolutionChange -= resolutionChanged;
    }

    protected virtual void Start() {
        Initialize();
        updateIntersectionsOn.Action = UpdateData;
    }

    protected override void OnEnable() {
        base.OnEnable();
        // The initialized check leaves the first update to Start through Initialize, which
        // subclasses can extend, for example to fill neighbours first.
        if (initialized)
            UpdateData();
    }
        
    protected override void OnDisable() {
        base.OnDisable();
        // While a level is active, this object's links are dropped on both sides, and each
        // neighbour that lost one recomputes. This way no pair keeps pointing at a disabled
        // intersector.
        if (GameController.LevelActive) {
            ResetIntersections();
            foreach (var neighbour in neighbours) {
                if (neighbour != null && neighbour.ResetIntersections(this))
                    neighbour.UpdateData();
            }
        }
    }

    protected virtual void OnDrawGizmosSelected() {
        // Allow to draw gizmos even when the script is not active
        if (spline == null)
            spline = GetComponent<Spline>();

        if (!enabled)
            return;

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(spline.GetPositionOnSpline(limits[0]), 0.1f);
        Gizmos.DrawSphere(spline.GetPositionOnSpline(limits[1]), 0.1f);

        // worldBounds reads GameController.Instance, so the rect is drawn only when a controller
        // exists.
        if (GameController.Instance == null) 
            return;
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(worldBounds.center, worldBounds.size);
    }

    protected virtual void OnDrawGizmos() {
        bool aDirection = false;
        foreach (var intersection in intersections.Values) {
            if (aDirection) {
                Gizmos.color = new Color(1, 1, 0, .333f);
                OnDrawIntersection(intersection);
                Gizmos.color = Color.green;
                Gizmos.DrawLine(intersection.Position, intersection.other.Position);
            }
            else {
                Gizmos.color = new Color(1, 0, 0, .5f);
                OnDrawIntersection(intersection);
            }
        }
    }

    protected virtual void OnDrawIntersection(Intersection intersection) {
        Gizmos.DrawSphere(intersection.Position, 0.2f);
    }

    protected abstract void UpdateGeometry();

    protected abstract void FindIntersections();

    public virtual void Initialize() {
        UpdateData();
    }

    /// <summary>
    /// Disabled or inactive objects return with nothing changed. UpdateGeometry runs first because
    /// UpdateBounds reads the rebuilt shape. initialized is set before UpdateIntersections, so a
    /// neighbour that reaches back into this object during its own Initialize does not initialize
    /// it again.
    /// </summary>
    public void UpdateData() {
        if (!enabled || !gameObject.activeInHierarchy)
            return;
        UpdateGeometry();
        UpdateBounds();
        initialized = true;
        UpdateIntersections();
    }

    protected virtual void UpdateBounds() {
        // Without nodes, the rect is zeroed in place rather than being passed through worldBounds.
        if (spline != null && spline.SplineNodes != null && spline.SplineNodes.Length > 0)
            worldBounds = spline.CalculateBounds(MainCamera.Instance);
        else
            bounds.Set(0, 0, 0, 0);
    }

    /// <summary>
    /// Clears every intersection on this object, then removes from each neighbour the halves linked
    /// to this one. Neighbours that have not run yet are initialized first, so their geometry and
    /// bounds exist before FindIntersections adds fresh pairs.
    /// </summary>
    void UpdateIntersections() {
        ResetIntersections();
        foreach (var neighbour in neighbours) {
            if (neighbour == null)
                continue;
            if (!neighbour.initialized)
                neighbour.Initialize();
            neighbour.ResetIntersections(this);
        }
        FindIntersections();
    }

    public bool Overlaps(Intersector neighbour) {
        return this.bounds.Overlaps(neighbour.bounds);
    }

    public Intersection AddIntersection(float parameter, int direction, Vector3 pos, Vector2 posOnScreen, Intersection other = null) {
        // The new object is built before the duplicate check; on a key clash it is discarded and
        // the existing intersection is returned. SplineEvents is told only when something was
        // added.
        var intersection = new Intersection(parameter, direction, this, pos, posOnScreen, other);
        if (intersections.ContainsKey(parameter)) {
            var existing = intersections[parameter];
            return existing;
        }
        intersections.Add(parameter, intersection);
        if (splineEvents != null)
            splineEvents.IntersectionsUpdated();
        return intersection;
    }

    /// <summary>
    /// Converts both screen points to world positions, finds the nearest parameter on each spline,
    /// and adds the two halves with opposite directions. The neighbour's half gets its other at
    /// creation, and this half gets it afterwards, since the neighbour's half did not exist yet.
    /// </summary>
    protected Intersection AddIntersectionPair (Spline spline, Intersector neighbour, int direction, Vector3 screenPosition, Vector3 otherScreenPosition) {
        var hitPosition = MainCamera.Instance.ScreenToWorldPoint(screenPosition);
        var thisParameter = spline.GetClosestPointParam(hitPosition);
        var item = AddIntersection(thisParameter, direction, hitPosition, (Vector2) screenPosition);
        hitPosition = MainCamera.Instance.ScreenToWorldPoint(otherScreenPosition);
        var otherParameter = neighbour.spline.GetClosestPointParam(hitPosition);
        var otherItem = neighbour.AddIntersection(otherParameter, -direction, hitPosition, (Vector2) otherScreenPosition, item);
        item.other = otherItem;
        return item;
    }

    /// <summary>
    /// True when another intersection on this spline has the same direction as the far end of
    /// entered. For example, if entered.other.direction is -1, any other entry with direction -1
    /// makes this true.
    /// </summary>
    public bool HasMoreIntersections(Intersection entered) {
        foreach (var intersect in intersections.Values) {
            var otherDirection = entered.other.direction;
            if (otherDirection == intersect.direction && intersect != entered)
                return true;
        }
        return false;
    }

    public virtual void ResetIntersections() {
        intersections.Clear();
        if (splineEvents != null)
            splineEvents.IntersectionsUpdated();
    }

    /// <summary>
    /// Removes only the entries whose partner lives on neighbour, and reports whether any were
    /// removed so the caller can decide whether to recompute.
    /// </summary>
    public bool ResetIntersections(Intersector neighbour) {
        bool reset = false;
        for (int i = 0; i < intersections.Count; i++) {
            if (intersections.Values[i].other.intersector == neighbour) {
                // i-- keeps the index on the entry that shifted into the removed slot, so
                // consecutive matches are not skipped.
                intersections.RemoveAt(i--);
                reset = true;
            }
        }
        if (splineEvents != null && reset)
            splineEvents.IntersectionsUpdated();
        return reset;
    }

    public Intersection GetIntersection(float parameter) {
        Intersection i = null;
        intersections.TryGetValue(parameter, out i);
        return i;
    }

    /// <summary>
    /// Adds either the intersection at exactly this parameter, whatever the direction, or the
    /// nearest ones below and above it, and returns how many were added. Example: keys 0.2, 0.5 and
    /// 0.8 with parameter 0.6 give 0.5 for a direction of zero or less and 0.8 for a direction of
    /// zero or more, each only if AllowDirection permits that side. With no intersections, nothing
    /// is added.
    /// </summary>
    public int GetAdjacentIntersections(float parameter, List<Intersection> neighbours, int direction = 0) {
        if (intersections.Count == 0)
            return 0;
        var exact = GetIntersection(parameter);
        if (exact != null) {
            neighbours.Add(exact);
            return 1;
        }

        Intersection less = null, greater = null;
        foreach (var item in intersections) {
            if (item.Key > parameter) {
                greater = item.Value;
                break;
            }
            less = item.Value;
        }

        int count = 0;
        if (less != null && direction <= 0 && AllowDirection(-1)) {
            neighbours.Add(less);
            count++;
        }
        if (greater != null && direction >= 0 && AllowDirection(1)) {
            neighbours.Add(greater);
            count++;
        }
        return count;
    }

    public bool CanUse(string tagName) {
        // An empty tag on either side matches anything, so a caller passing an empty tag can use
        // exclusive splines. The overloads taking a component or a game object have no such
        // exemption.
        return this.exclusiveForTag == string.Empty || tagName == string.Empty || this.exclusiveForTag == tagName;
    }

    public bool CanUse(Component component) {
        return this.exclusiveForTag == string.Empty || component.CompareTag(this.exclusiveForTag);
    }

    public bool CanUse(GameObject go) {
        return exclusiveForTag == string.Empty || go.CompareTag(exclusiveForTag);
    }

    public bool AllowDirection(int dir) {
        // Negative means toward Left and positive toward Right. A Left spline refuses positive and
        // a Right one refuses negative, while Both, Block and a zero dir allow any.
        return dir < 0 ? direction != Direction.Right : dir > 0 ? direction != Direction.Left : true;
    }

    public virtual ISplinePosition FindClosestTo(Vector2 screenPoint, Filter filter = null) {
        return FindClosest(screenPoint, null, filter);
    }

    public virtual SortedList<float, ISplinePosition> OrderByClosestTo(Vector2 screenPoint, Filter filter = null) {
        return OrderByClosest(screenPoint, null, filter);
    }

    public class Filter {
        /// <summary>
        /// Defaults: no distance limit, no tag, hidden points counted, visibility tested at the
        /// spline point, and unweighted distances.
        /// </summary>
        public static readonly Filter def = new Filter(float.PositiveInfinity, string.Empty, false, false, Vector2.one);

        private Vector2 _pickWeight;

        public Filter() {
            this.maxScreenDistance = def.maxScreenDistance;
            this.tag = def.tag;
            this.ignoreHiddenPoints = def.ignoreHiddenPoints;
            this.useSearchPosition = def.useSearchPosition;
            this.pickWeight = def.pickWeight;
        }

        public Filter(float maxScreenDistance, string filterTag, bool ignoreHiddenPoints, bool useScreenPosition, Vector2 pickWeight) {
            this.maxScreenDistance = maxScreenDistance;
            this.tag = filterTag;
            this.ignoreHiddenPoints = ignoreHiddenPoints;
            this.useSearchPosition = useScreenPosition;
            // Goes through the pickWeight setter, so (2, 1) is stored as about (1.265, 0.632) and
            // a zero vector becomes (0, 0).
            this.pickWeight = pickWeight;
        }

        public float maxScreenDistance { get; set; }
        public string tag { get; private set; }
        public bool ignoreHiddenPoints { get; private set; }
        public bool useSearchPosition { get; private set; }
        /// <summary>
        /// Stored normalized and scaled to the length of Vector2.one, so equal weights give (1,1) and
        /// leave distances unweighted, within the range that GetSplineDistances checked.
        /// </summary>
        public Vector2 pickWeight { get { return _pickWeight; } private set { _pickWeight = value.normalized * Vector2.one.magnitude; } }

        public bool Usable(Intersector intersector) {
            // Transitional intersectors are never offered to picking.
            return !intersector.transitional && intersector.CanUse(tag);
        }

        /// <summary>
        /// With useSearchPosition, the visibility test uses the world point under the search
        /// position at the spline point's depth, instead of the spline point itself.
        /// </summary>
        public bool Visible(ISplinePosition splinePosition, Vector2 searchPosition) {
            var worldPosition = splinePosition.Position;
            if (useSearchPosition)
                worldPosition = MainCamera.Instance.ScreenToWorldPoint(searchPosition, worldPosition.z);
            return Visible(splinePosition, worldPosition);
        }

        private bool Visible(ISplinePosition spline, Vector3 position) {
            // When hidden points are not ignored, every position counts as visible.
            return !ignoreHiddenPoints || MainCamera.Instance.IsVisible(spline, position);
        }
    }

    /// <summary>
    /// Left and Right double as signs: RoadIntersector multiplies its ray offset by them and passes
    /// them as the intersection direction.
    /// </summary>
    public enum Direction {
        Left = -1,
        Right = 1,
        Both = 0,
        Block = 10
    }

    /// <summary>
    /// Plane through the origin facing -z. Setting distance to an object's z moves the plane to
    /// that z.
    /// </summary>
    static Plane plane = new Plane(Vector3.back, Vector3.zero);
    static int gintersectorsCount = 2;
    /// <summary>
    /// Shared result buffers, grown by checkStatics and never shrunk. GetSplineDistances hands them
    /// out, so a later query overwrites what an earlier one returned.
    /// </summary>
    static float[] gdistances = new float[gintersectorsCount];
    static ISplinePosition[] gpositions = new ISplinePosition[gintersectorsCount];
    /// <summary>
    /// Returns the candidate with the smallest weighted screen distance that also passes the
    /// filter's visibility test, or null when none does. A null collection means all objects from
    /// GetObjects, and a null filter means Filter.def.
    /// </summary>
    public static ISplinePosition FindClosest(Vector2 screenPoint, ICollection<Intersector> intersectors = null, Filter filter = null) {
        var objects = intersectors ?? GetObjects();
        var f = filter ?? Filter.def;

        float[] distances;
        ISplinePosition[] positions;
        var valuesCount = GetSplineDistances(screenPoint, objects, f, out distances, out positions);

        ISplinePosition result = null;
        var min = f.maxScreenDistance + float.Epsilon;
        for (int i = 0; i < valuesCount; i++) {
            var dist = distances[i];
            if (dist < min && f.Visible(positions[i], screenPoint)) {
                result = positions[i];
                min = dist;
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same candidates as FindClosest, but returns every visible one, keyed by weighted
    /// screen distance in ascending order.
    /// </summary>
    public static SortedList<float, ISplinePosition> OrderByClosest(Vector2 screenPoint, ICollection<Intersector> intersectors = null, Filter filter = null) {
        var objects = intersectors ?? GetObjects();
        var f = filter ?? Filter.def;

        float[] distances;
        ISplinePosition[] positions;
        var valuesCount = GetSplineDistances(screenPoint, objects, f, out distances, out positions);

        var result = new SortedList<float, ISplinePosition>(valuesCount);
        for (int i = 0; i < valuesCount; i++) {
            if (!f.Visible(positions[i], screenPoint))
                continue;
            var dist = distances[i];
            int tryCounter = 0;
            // SortedList keys must be unique, so a taken distance is nudged up by 0.0001: three
            // hits at 5.0 become 5.0, 5.0001 and 5.0002. After 100 tries the assert reports it,
            // and Add throws if the key is still taken.
            while (result.ContainsKey(dist) && tryCounter++ < 100)
                dist += 0.0001f;
            Debugger.Assert(tryCounter < 100, "Too many splinepositions at the same distance");
            result.Add(dist, positions[i]);
        }
        return result;
    }

    /// <summary>
    /// Grows both buffers to the candidate count so that every accepted intersector gets a slot.
    /// </summary>
    private static void checkStatics(int _maxIntersectors) {
        if (_maxIntersectors > gintersectorsCount) {
            gintersectorsCount = _maxIntersectors;
            gdistances = new float[gintersectorsCount];
            gpositions = new ISplinePosition[gintersectorsCount];
        }
    }

    /// <summary>
    /// For each usable intersector close enough by its screen rect, casts the camera ray through
    /// the screen point onto the plane at the intersector's depth. The spline position for the hit
    /// is clamped to limits, and its screen offset from the point is measured. Only the first
    /// returned count of entries is valid.
    /// </summary>
    private static int GetSplineDistances(Vector2 screenPoint, ICollection<Intersector> intersectors, Filter filter, out float[] distances, out ISplinePosition[] positions) {
        checkStatics(intersectors.Count);

        distances = gdistances;
        positions = gpositions;

        var camera = MainCamera.Instance;
        var ray = camera.ScreenPointToRay(screenPoint);
        // Distances are compared squared, so the square root is taken only for accepted entries;
        // an infinite limit accepts everything.
        var maxSqrDistance = filter.maxScreenDistance * filter.maxScreenDistance;
        int i = 0;
        foreach (var intersector in intersectors) {
            if (!filter.Usable(intersector))
                continue;
            var intersectorBounds = intersector.ScreenRect;
            if (intersectorBounds.GetDistance(screenPoint).sqrMagnitude > maxSqrDistance)
                continue;
            plane.distance = intersector.transform.position.z;
            float hitDistance;
            if (plane.Raycast(ray, out hitDistance)) {
                var hitPoint = ray.GetPoint(hitDistance);
                var splinePos = new SplinePosition(intersector.spline, hitPoint);
                // Clamping keeps picks inside the usable part of the spline, so a point past an
                // end snaps to the limit.
                splinePos.Parameter = splinePos.Parameter.Clamped(intersector.limits);
                var worldPos = splinePos.Position;
                var splineScreenPos = camera.WorldToScreenPoint(worldPos);
                var dist = (Vector2) splineScreenPos - screenPoint;
                var sqrDist = dist.sqrMagnitude;
                // The limit is checked on the unweighted offset, and weighting applies only
                // afterwards. Example: offset (3, 4) has distance 5; with pickWeight (1.265,
                // 0.632) it becomes (3.79, 2.53), stored as about 4.56.
                if (sqrDist <= maxSqrDistance) {
                    if (filter.pickWeight != Vector2.one) {
                        dist.x *= filter.pickWeight.x;
                        dist.y *= filter.pickWeight.y;
                        sqrDist = dist.sqrMagnitude;
                    }
                    distances[i] = (float) Math.Sqrt(sqrDist);
                    positions[i] = splinePos;
                    i++;
                }
            }
        }
        return i;
    }
}
