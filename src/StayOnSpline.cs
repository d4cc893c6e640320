/// <summary>
/// Keeps its object on the spline at its parameter, following the spline when it is reshaped.
/// </summary>
public class StayOnSpline : SplineAligned {
}
