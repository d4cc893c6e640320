/*
 * Finds where road splines cross by casting rays from just past the usable ends of this road into
 * the Road layer, and records every other road it hits as an intersection pair. Rays leave from
 * the left end, the right end, both or neither, according to direction, and the ray start points
 * are also folded into the bounds. Updating one road recasts its neighbours' rays too, because the
 * base update removed the halves they had linked to this road. Picking queries are narrowed to
 * RoadIntersector objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityDebugger;

[RequireComponent(typeof(Spline))]
public class RoadIntersector : Intersector {
    [Tooltip("How many meters along x-axis from each end of spline the ray should start")]
    public float rayStartOffset = 2f;

    private Vector3 debugRayStart, debugRayEnd;
    /// <summary>
    /// Mesh of the child named Collider, found in Awake. UpdateGeometry and UpdateBounds read it,
    /// and UpdateBounds needs it to be present.
    /// </summary>
    private SplineMeshHill colliderMesh;

    protected override void Awake() {
        base.Awake();
        var collider = transform.Find("Collider");
        if (collider != null)
            colliderMesh = collider.GetComponent<SplineMeshHill>();
    }

    protected override void OnDrawGizmos() {
        base.OnDrawGizmos();
    }

    protected override void OnDrawGizmosSelected() {
        base.OnDrawGizmosSelected();
        Gizmos.color = new Color(0, 0, 1, .5f);
        Gizmos.DrawLine(debugRayStart, debugRayEnd);
    }

    public override void Initialize() {
        // Neighbours set in the inspector are kept. Only an empty list is filled, with every other
        // road whose spline differs, and this happens before the base update so
        // UpdateIntersections sees them.
        if (neighbours.Count == 0) {
            var roads = GetObjects<RoadIntersector>();
            foreach (var road in roads) {
                if (road.spline == this.spline)
                    continue;
                neighbours.Add(road);
            }
        }
        base.Initialize();
    }

    protected override void UpdateGeometry() {
        if (colliderMesh != null) {
            colliderMesh.UpdateMesh();
            colliderMesh.UpdateMesh();
        }
    }

    protected override void UpdateBounds() {
        // The mesh bounds are local, so they are moved by the collider's position. The ray start
        // points are then enclosed so the rect covers where the rays leave from.
        var alteredBounds = colliderMesh.BentMesh.bounds;
        alteredBounds.center += colliderMesh.transform.position;

        if (direction == Direction.Left || direction == Direction.Both)
            alteredBounds.Encapsulate(IntersectionPoint(Direction.Left));
        if (direction == Direction.Right || direction == Direction.Both)
            alteredBounds.Encapsulate(IntersectionPoint(Direction.Right));

        worldBounds = alteredBounds;
    }

    protected override void FindIntersections() {
        CastRays();
        // Updating this road dropped the links that the neighbours' own rays made to it, so those
        // rays are cast again.
        foreach (var neighbour in neighbours) {
            var road = neighbour as RoadIntersector;
            if (road != null && road != this && road.isActiveAndEnabled)
                road.CastRays();
        }
    }

    private void CastRays() {
        switch (direction) {
            // Block casts no rays, so this road gains intersections only from other roads' rays.
            case Direction.Block:
                break;
            case Direction.Both:
                FindIntersections(Direction.Left);
                FindIntersections(Direction.Right);
                break;
            case Direction.Left:
            case Direction.Right:
                FindIntersections(direction);
                break;
            default:
                Debugger.LogWarning("Not implemented intersection direction: " + direction);
                break;
        }
    }

    private Vector3 IntersectionPoint(Direction side) {
        Debugger.Assert(side == Direction.Left || side == Direction.Right, "IntersectionPoint can only be calculated for Left or Right");
        // Left uses the lower limit and Right the upper one. The point then moves along x by
        // rayStartOffset times the side sign: with offset 2 and an end at x = 10, a left point
        // lands at x = 8 and a right one at x = 12.
        var param = side == Direction.Left ? limits[0] : limits[1];
        var splinePoint = spline.GetPositionOnSpline(param);
        splinePoint.x += rayStartOffset * (int) side;
        return splinePoint;
    }

    private void FindIntersections(Direction side) {
        var splinePoint = IntersectionPoint(side);
        Ray ray;
        // Projected mode casts from the camera through the point. Otherwise the ray starts at the
        // camera's z, at the point's x and y, and runs along +z.
        if (GameController.Instance.ProjectedIntersections)
            ray = MainCamera.Instance.WorldPointToRay(splinePoint);
        else {
            var origin = splinePoint;
            origin.z = MainCamera.Instance.transform.position.z;
            ray = new Ray(origin, Vector3.forward);
        }
        // Ray length is farClipPlane minus the camera's z; for example, 1000 and -10 give 1010.
        var dist = MainCamera.Instance.farClipPlane - MainCamera.Instance.transform.position.z;

        var hits = Physics.RaycastAll(ray, dist, LayerMask.GetMask("Road"));
        foreach (var hit in hits) {
            // The road component is looked for on the collider's parent and then on its
            // grandparent; a hit found on neither is logged and skipped.
            var road = hit.collider.transform.parent.GetComponent<RoadIntersector>();
            if (road == null) {
                road = hit.collider.transform.parent.parent.GetComponent<RoadIntersector>();
                if (road == null) {
                    Debugger.LogWarning($"{this} RoadIntersector hit this object with tag 'Road' {hit.collider} but it doesn't have a RoadIntersector component");
                    continue;
                }
            }
            if (road == this)
                continue;
            // A hit counts only when the hit road's parameter nearest the ray lies within this
            // road's limits.
            if (!road.spline.GetClosestPointParamToRay(ray).isBetween(limits))
                continue;
            var screenPoint = MainCamera.Instance.WorldToScreenPoint(splinePoint);
            // The side sign becomes this half's direction, and the hit road's half gets the
            // opposite sign.
            AddIntersectionPair(spline, road, (int) side, screenPoint, MainCamera.Instance.WorldToScreenPoint(hit.point));
        }

        // Only the last cast ray is kept, for OnDrawGizmosSelected.
        debugRayStart = ray.origin; 
        debugRayEnd = ray.origin + ray.direction * dist;
    }

    public override ISplinePosition FindClosestTo(Vector2 screenPoint, Filter filter = null) {
        return FindClosest(screenPoint, filter);
    }

    public override SortedList<float, ISplinePosition> OrderByClosestTo(Vector2 screenPoint, Filter filter = null) {
        return OrderByClosest(screenPoint, filter);
    }

    /// <summary>
    /// Hides the base statics so that road queries consider only RoadIntersector objects.
    /// </summary>
    new public static ISplinePosition FindClosest(Vector2 screenPoint, Filter filter = null) {
        var intersectors = GetObjects<RoadIntersector>();
        return Intersector.FindClosest(screenPoint, intersectors, filter);
    }

    new public static SortedList<float, ISplinePosition> OrderByClosest(Vector2 screenPoint, Filter filter = null) {
        var intersectors = GetObjects<RoadIntersector>();
        return Intersector.OrderByClosest(screenPoint, intersectors, filter);
    }
}
