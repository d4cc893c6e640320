/*
 * Extension helpers compare and test ISplinePosition values by spline and parameter.
 * SplinePosition stores a spline with a normalized parameter and derives position, rotation and
 * distance from the spline on demand.
 */
using System;
using UnityEngine;

public static class ISplinePositionExtension
{
    /// <summary>
    /// True only if all three positions share one spline and the parameter lies between the two
    /// bounds, as decided by isBetween.
    /// </summary>
    public static bool IsBetween(this ISplinePosition position, ISplinePosition first, ISplinePosition second)
    {
        return position.Spline == first.Spline && position.Spline == second.Spline && position.Parameter.isBetween(first.Parameter, second.Parameter);
    }

    /// <summary>
    /// Returns false for a null sequence or for bounds on different splines; otherwise it returns
    /// true at the first position on that spline whose parameter lies between them.
    /// </summary>
    public static bool AnyBetween(this System.Collections.Generic.IEnumerable<ISplinePosition> positions, ISplinePosition first, ISplinePosition second)
    {
        if (positions == null || first.Spline != second.Spline)
            return false;

        foreach (var position in positions)
        {
            if (position.Spline == first.Spline && position.Parameter.isBetween(first.Parameter, second.Parameter))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each route point is cast to ISplinePosition so that the general overload performs the check.
    /// </summary>
    public static bool AnyBetween(this System.Collections.Generic.List<RouteFinder.RoutePoint> positions, ISplinePosition first, ISplinePosition second)
    {
        return positions.ConvertAll(x => (ISplinePosition) x).AnyBetween(first, second);
    }

    /// <summary>
    /// Parameters are compared with exact float equality.
    /// </summary>
    public static bool Compare(this ISplinePosition splinePosition, ISplinePosition otherSplinePosition)
    {
        return splinePosition.Spline == otherSplinePosition.Spline && splinePosition.Parameter == otherSplinePosition.Parameter;
    }

    /// <summary>
    /// An instance ToString takes precedence over an extension method, so this has to be called
    /// explicitly, as SplinePosition.ToString does.
    /// </summary>
    public static string ToString(this ISplinePosition splinePosition)
    {
        return (splinePosition.Spline == null? "null" : splinePosition.Spline.GetPath()) + " [" + splinePosition.Parameter + "]";
    }
}

public class SplinePosition : ISplinePosition
{
    public SplinePosition()
    {
    }

    public SplinePosition(ISplinePosition splinePosition)
    {
        Parameter = splinePosition.Parameter;
        Spline = splinePosition.Spline;
    }

    public SplinePosition(Spline spline, float parameter)
    {
        Parameter = parameter;
        Spline = spline;
    }

    /// <summary>
    /// The parameter comes from GetClosestPointParam with the given iteration count.
    /// </summary>
    public SplinePosition(Spline spline, Vector3 worldPoint, int iterations = 3)
    {
        Parameter = spline.GetClosestPointParam(worldPoint, iterations);
        Spline = spline;
    }

    public virtual Spline Spline { get; set; }
    public virtual float Parameter { get; set; }

    public virtual Vector3 Position
    {
        get { return Spline.GetPositionOnSpline(Parameter); }
    }

    public Quaternion Rotation
    {
        get { return Spline.GetOrientationOnSpline(Parameter); }
    }

    public float Distance
    {
        get { return Spline.ConvertNormalizedParameterToDistance(Parameter); }
        // The converted parameter is clamped to 0..1, so distances beyond either end land on that
        // end.
        set { Parameter = Mathf.Clamp01(Spline.ConvertDistanceToNormalizedParameter(value)); }
    }

    public virtual bool IsContained(SplineReference splineRef)
    {
        return splineRef.Contains(Spline);
    }

    public override string ToString()
    {
        return ISplinePositionExtension.ToString(this);
    }
}
