/*
 * Approximates the spline on the same GameObject by a chain of straight SplineLine segments,
 * derives world bounds from them and finds where they cross the segments of neighbouring
 * SplineIntersectors. UpdateGeometry rebuilds `polygon`, which UpdateBounds and FindIntersections
 * both read, so the geometry has to be current before bounds or intersections are computed.
 * FindIntersections sweeps both segment lists in x, collects every hit in a list keyed by x, then
 * collapses runs of adjacent hits into single intersection pairs. The static helpers search all
 * active SplineIntersectors for the spline position closest to a screen point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDebugger;
using UnityEngine;

[RequireComponent(typeof(Spline))]
public class SplineIntersector : Intersector
{
    /// <summary>
    /// Passed to every SplineLine as the thickness used for fuzzy matching, and reused as the gizmo
    /// sphere radius for perfect hits.
    /// </summary>
    const float fuzzyThickness = 0.2f;
    [Tooltip("Make a new line every x units to approximate the spline for intersecting")]
    [Range(0.1f, 5)]
    public float lineStepLength = 2;
    public float verticalOffset = 0.1f;

    /// <summary>
    /// Segments in the order they were built along the spline; if any segment runs right to left
    /// the list is re-sorted, because the sweep in FindIntersections depends on this order.
    /// </summary>
    List<SplineLine> polygon = new List<SplineLine>();

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected(); 
        Gizmos.color = new Color(0, 0, 1, 0.5f);
        foreach (var line in polygon)
            line.OnDrawGizmos();
    }

    protected override void OnDrawIntersection(Intersection intersection)
    {
        // The type is stored as an int on Intersection (see AddIntersectionPair below), so it is
        // cast back here; cube size separates the fuzzy kinds visually.
        switch ((SplineLine.IntersectionType)intersection.type)
        {
            case SplineLine.IntersectionType.Perfect:
                Gizmos.DrawSphere(intersection.Position, fuzzyThickness);
                break;
            case SplineLine.IntersectionType.FuzzySelf:
            case SplineLine.IntersectionType.FuzzyOther:
                Gizmos.DrawCube(intersection.Position, Vector3.one * 0.15f);
                break;
            case SplineLine.IntersectionType.Fuzzy:
                Gizmos.DrawCube(intersection.Position, Vector3.one * 0.07f);
                break;
        }
    }

    /// <summary>
    /// When no neighbours were configured, every active SplineIntersector whose spline differs from
    /// this one's becomes a neighbour before base initialization runs.
    /// </summary>
    public override void Initialize()
    {
        // No intersector set our neighbours get all intersectors
        if (neighbours.Count == 0)
        {
            var objects = PoolActive<Intersector>.GetObjects<SplineIntersector>();
            foreach (var o in objects)
            {
                // Comparing splines excludes this intersector itself, and any other intersector on
                // the same spline.
                if (o.spline == spline)
                    continue;
                if (o == null)
                    continue;
                neighbours.Add(o);
            }

        }
        base.Initialize();
    }

    protected override void UpdateGeometry()
    {
        polygon.Clear();

        if (spline == null || spline.SegmentCount < 1)
            return;

        bool requireShortSort = false;

        // Linear splines get exactly one segment per consecutive node pair, so the node positions
        // are used as they are, without sampling.
        if (spline.interpolationMode == Spline.InterpolationMode.Linear)
        {
            Debugger.Assert(limits[0] == 0 && limits[1] == 1, "Split linear Splines not yet supported!");
            var nodes = spline.splineNodesArray.ToArray();
            for (var i = 0; i < nodes.Length - 1; i++)
            {
                var node1 = nodes[i];
                var node2 = nodes[i + 1];
                polygon.Add(new SplineLine(node1.Position, node2.Position, node1.normal, node2.normal, verticalOffset, fuzzyThickness));
                // Set when any segment's start x exceeds its end x, which is what triggers the
                // sort below.
                requireShortSort |= node1.Position.x > node2.Position.x;
            }
        }
        else
        {
            // approximate a Spline
            int amount = Mathf.CeilToInt(Length / lineStepLength);
            float step = (limits.Difference()) / amount;

            Vector3 prev = Vector3.zero;
            Vector3 prevNormal = Vector3.zero;

            // Using <= gives amount + 1 samples, so the last sample lands exactly on limits[1];
            // the first sample only seeds prev.
            for (int i = 0; i <= amount; i++)
            {
                float current = limits[0] + step * i;

                var pos = spline.GetPositionOnSpline(current);
                var normal = spline.GetNormalToSpline(current);

                if (i > 0)
                {
                    var line = new SplineLine(prev, pos, prevNormal, normal, verticalOffset, fuzzyThickness);
                    polygon.Add(line);
                    requireShortSort |= prev.x > pos.x;
                }

                prev = pos;
                prevNormal = normal;
                
            }
        }
        

        if (requireShortSort)
            polygon.Sort();

    }

    /// <summary>
    /// The world bounds are the union of all segment bounds; the union is 2D and takes its z from
    /// this transform.
    /// </summary>
    protected override void UpdateBounds()
    {
        if (polygon.Count == 0)
        {
            // With no segments, the bounds fall back to a default Bounds.
            worldBounds = new Bounds();
            return;
        }

        var u = polygon[0].WorldBounds;
        for (var i = 1; i < polygon.Count; i++)
            u = u.Expand(polygon[i].WorldBounds);
        

        worldBounds = u.ToBounds(transform.position.z);
    }

    /// <summary>
    /// Null neighbours are logged and skipped, and inactive ones are skipped silently.
    /// </summary>
    protected override void FindIntersections()
    {
        foreach (var neighbourIntersector in neighbours)
        {
            if (neighbourIntersector == null)
            {
                Debugger.LogWarning(this.GetPath() + " has a neighbour set to null. FIND OUT WHY! continuing for now...");
                continue;
            }
            if (!neighbourIntersector.isActiveAndEnabled)
                continue;

            FindIntersections(neighbourIntersector);
        }
    }

    // Alle segmente durchgehen, jedes segment neighbour versuchen zu schneiden
    private void FindIntersections(Intersector neighbourIntersector)
    {
        // The cast assumes every neighbour is a SplineIntersector, because the method reads the
        // neighbour's polygon.
        var n = (SplineIntersector)neighbourIntersector;

        Debugger.AssertNotNull(n, "neighbour", this);

        // When Overlaps reports false, no segment pair is tested.
        if (!Overlaps(n))
        {
            return;
        }

        // Spline spagetti between two splines is reducing performance.
        if (this.transitional && n.direction == Direction.Block)
        {
            return;
        }

        // Sweep: sorted segments may overlap in x, so each line1 scans the neighbour's segments
        // from the first one not yet dropped. A neighbour segment lying entirely left of line1 lies
        // left of every later line1 too, so the first is dropped for good. Once every neighbour
        // segment is dropped, nothing further right can match.
        bool reachedEnd = false;

        // first is the earliest neighbour segment not yet dropped; j restarts there for each
        // line1.
        int first = 0;
        int j = 0;

        // Keyed by intersection x, so the collapse pass below sees hits ordered left to right
        // regardless of the order they were found.
        var localIntersections = new SortedList<float, IntersectionStats>();
        

        for (int i = 0; i < polygon.Count; i++)
        {
            var line1 = polygon[i];
            j = first;

            while (true)
            {

                if (j >= n.polygon.Count)
                {
                    reachedEnd = first >= n.polygon.Count;
                    break;
                }

                var line2 = n.polygon[j];

                // line2 is not completely left of line1
                if (line2.Bounds.xMax >= line1.Bounds.xMin)
                {
                    // line 2 is somewhere to the right
                    if (line2.Bounds.xMin > line1.Bounds.xMax)
                    {
                        // line2 lies right of line1, and so do the neighbour segments after it.
                        break;
                    }

                    // x is in range, check the y axis
                    if (line2.Bounds.yMax >= line1.Bounds.yMin)
                    {
                        if (
                            line1.Bounds.yMax >= line2.Bounds.yMin)
                        {
                            Vector3 intersection;
                            var type = line1.Intersect(line2, out intersection);

                            if (type != SplineLine.IntersectionType.None)
                            {
                                // The direction is +1 when the neighbour's segment climbs more
                                // steeply than this one, else -1; for example, own flat (y 0)
                                // against a 45° neighbour (y ≈ 0.707) gives +1.
                                var direction = line2.Length.normalized.y > line1.Length.normalized.y ? 1 : -1;

                                // The neighbour's copy keeps the hit's x and y but takes the z of
                                // the neighbour's segment.
                                var otherIntersection = new Vector3(intersection.x, intersection.y,
                                    line2.Start.z);

                                var stats = new IntersectionStats();
                                stats.neighbour = n;
                                stats.direction = direction;
                                stats.screenPosition = intersection;
                                stats.otherScreenPosition = otherIntersection;
                                stats.type = type;
                                stats.lineIndex = i;
                                stats.otherLineIndex = j;

                                // SortedList throws on a duplicate key, so an equal x is nudged by
                                // 0.0001 at a time, for up to 100 attempts.
                                var x = intersection.x;
                                var debug = 0;
                                while (localIntersections.ContainsKey(x) && debug++ < 100)
                                {
                                    x += 0.0001f;
                                    Debugger.LogWarning("Had to adjust intersections position of intersector " + gameObject.GetPath() + ", because we already had an intersection at position.x " + intersection.x + " adjusted position.x is " + x);
                                }

                                Debugger.Assert(debug < 100, "Too many intersections at the same x position");
                                localIntersections.Add(x, stats);
                            }
                        }
                    }
                }
                else if (j == first)
                {
                    first++;
                }

                j++;

            } // while (true) over the spline n


            if (reachedEnd)
                break;

        } // for (i) over the spline


        // Hits that are Connected to the next hit form a run. Perfect hits are paired immediately,
        // and each run otherwise yields at most one pair, from its remembered hit.
        SplineLine.IntersectionType runType = SplineLine.IntersectionType.None;
        int indexInList = 0;
        for (int i = 0; i < localIntersections.Count; i++)
        {
            var stats = localIntersections.Values[i];
            var newType = stats.type;

            if (newType == SplineLine.IntersectionType.Perfect)
            {
                AddIntersectionPair(localIntersections.Values[i]);
                runType = SplineLine.IntersectionType.Perfect;
            }

            

            // runType is None at the start of each run, so the first hit always becomes the
            // candidate; later hits replace it only when their type is lower in enum order.
            if (runType == SplineLine.IntersectionType.None || newType < runType)
            {
                // own is lower if newType == runType
                indexInList = i;
                runType = newType;
            }


            // last Item
            if (i != localIntersections.Count - 1)
            {
                // has next item
                if (localIntersections.Values[i].Connected(localIntersections.Values[i + 1]))
                {
                    continue;
                }
            }

            // either has no previous intersection,
            // or wasnt near it
            // -> create an intersection pair 
            //    if there isnt any FuzzyOther
            if (runType > SplineLine.IntersectionType.FuzzyOther)
            {
                
                AddIntersectionPair(localIntersections.Values[indexInList]);
            }
            
            // Resetting here starts the next hit as a new run.
            runType = SplineLine.IntersectionType.None;

        }

    }

    /// <summary>
    /// The base overload creates the pair; this one records the hit type on this side and its
    /// contrary on the neighbour's side.
    /// </summary>
    private Intersection AddIntersectionPair(IntersectionStats stats)
    {
        var intersection = AddIntersectionPair(spline, stats.neighbour, stats.direction, stats.screenPosition, stats.otherScreenPosition);
        intersection.type = (int)stats.type;
        intersection.other.type = (int)stats.type.GetContrary();
        return intersection;
    }


    /// <summary>
    /// Both instance lookups delegate to the static versions, so they search every active
    /// SplineIntersector, not just this one.
    /// </summary>
    public override ISplinePosition FindClosestTo(Vector2 screenPoint, Filter filter = null)
    {
        return FindClosest(screenPoint, filter);
    }

    public override SortedList<float, ISplinePosition> OrderByClosestTo(Vector2 screenPoint, Filter filter = null)
    {

        return OrderByClosest(screenPoint, filter);


    }

    public static ISplinePosition FindClosest(Vector2 screenPoint, Filter filter = null)
    {
        var objects = PoolActive<Intersector>.GetObjects<SplineIntersector>();
        return FindClosest(screenPoint, objects, filter);
    }

    public static SortedList<float, ISplinePosition> OrderByClosest(Vector2 screenPoint, Filter filter = null)
    {
        var objects = PoolActive<Intersector>.GetObjects<SplineIntersector>();
        return OrderByClosest(screenPoint, objects, filter);
    }

    /// <summary>
    /// Per-hit data held until the collapse pass decides which hits become pairs.
    /// </summary>
    struct IntersectionStats
    {
        public Intersector neighbour;
        public int direction;
        public Vector3 screenPosition;
        public Vector3 otherScreenPosition;
        public SplineLine.IntersectionType type;
        public int lineIndex;
        public int otherLineIndex;

        public bool Connected(IntersectionStats intersection)
        {
            return System.Math.Abs(intersection.lineIndex - lineIndex) <= 1
                   && System.Math.Abs(intersection.otherLineIndex - otherLineIndex) <= 1
                   && direction == intersection.direction;
        }
    }
}
