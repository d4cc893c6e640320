/*
 * Pushes each mesh vertex against the spline normal by moveOffset, but only for a SplineMesh on
 * this same game object; normals, tangents and UVs pass through unchanged.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Other/Spline Mesh Modifiers/Mesh Modifier Template")]
public class MoveVerticesBelowCurve : SplineMeshModifier
{
    public float moveOffset;

    // return the modified vertex
    public override Vector3 ModifyVertex(SplineMesh splineMesh, Vector3 vertex, float splineParam)
    {
        // Instance IDs differ for meshes on other objects, which stay untouched.
        if(gameObject.GetInstanceID() != splineMesh.gameObject.GetInstanceID())
            return vertex;

        Vector3 normal = splineMesh.spline.GetNormalToSpline(splineParam);
        // With normal (0,1,0) and moveOffset 0.5, vertex (2,3,0) becomes (2,2.5,0).
        return vertex - normal * moveOffset;
    }

    // return the modified normal
    public override Vector3 ModifyNormal(SplineMesh splineMesh, Vector3 normal, float splineParam)
    {
        return normal;
    }

    // return the modified tangent
    public override Vector4 ModifyTangent(SplineMesh splineMesh, Vector4 tangent, float splineParam)
    {
        return tangent;
    }

    // return the modified uv coordinate
    public override Vector2 ModifyUV(SplineMesh splineMesh, Vector2 uvCoord, float splineParam)
    {
        return uvCoord;
    }
}
