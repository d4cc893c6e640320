/// <summary>
/// The mesh of a hill, bent along its spline. Intersector reads its split limits.
/// </summary>
public class SplineMeshHill : SplineMesh {
}
