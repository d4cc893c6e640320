// Small working replacement of the SuperSplines spline library (SplineMesh, SplineMeshModifier), written from its callers; not the library's code.
using UnityEngine;

// A ribbon one unit wide along the spline, across it (the side of its orientation), in this object's local
// space. Each vertex, normal, tangent and uv passes through the enabled SplineMeshModifiers on this object.
public class SplineMesh : MonoBehaviour {
	// DontSplit: the whole spline; BySplineParameter: only the part from segmentStart to segmentEnd.
	public enum SplitMode { DontSplit, BySplineParameter }

	const int StepsPerSegment = 8;

	public Spline spline;
	public SplitMode splitMode;
	public float segmentStart = 0f;
	public float segmentEnd = 1f;

	Mesh bentMesh;

	public Mesh BentMesh {
		get {
			if (bentMesh == null) { bentMesh = new Mesh(); }
			return bentMesh;
		}
	}

	// Rebuilds BentMesh from the spline as it is now, and hands it to a MeshFilter and MeshCollider here.
	public virtual void UpdateMesh() {
		var mesh = BentMesh;
		mesh.Clear();
		if (spline == null || spline.SegmentCount < 1) { return; }

		float start = splitMode == SplitMode.BySplineParameter ? segmentStart : 0f;
		float end = splitMode == SplitMode.BySplineParameter ? segmentEnd : 1f;
		int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(end - start) * spline.SegmentCount * StepsPerSegment));
		var modifiers = GetComponents<SplineMeshModifier>();

		var vertices = new Vector3[2 * steps + 2];
		var normals = new Vector3[vertices.Length];
		var tangents = new Vector4[vertices.Length];
		var uv = new Vector2[vertices.Length];
		var triangles = new int[6 * steps];
		for (int i = 0; i <= steps; i++) {
			float t = Mathf.Lerp(start, end, (float)i / steps);
			var position = spline.GetPositionOnSpline(t);
			var orientation = spline.GetOrientationOnSpline(t);
			var side = orientation * Vector3.right * 0.5f;
			var normal = transform.InverseTransformDirection(orientation * Vector3.up);
			var tangent = transform.InverseTransformDirection(orientation * Vector3.forward);
			for (int k = 0; k < 2; k++) {
				int v = 2 * i + k;
				vertices[v] = transform.InverseTransformPoint(k == 0 ? position + side : position - side);
				normals[v] = normal;
				tangents[v] = new Vector4(tangent.x, tangent.y, tangent.z, 1f);
				uv[v] = new Vector2((float)i / steps, k);
				foreach (var modifier in modifiers) {
					if (!modifier.enabled) { continue; }
					vertices[v] = modifier.ModifyVertex(this, vertices[v], t);
					normals[v] = modifier.ModifyNormal(this, normals[v], t);
					tangents[v] = modifier.ModifyTangent(this, tangents[v], t);
					uv[v] = modifier.ModifyUV(this, uv[v], t);
				}
			}
			if (i < steps) {
				int v = 2 * i;
				triangles[6 * i] = v;
				triangles[6 * i + 1] = v + 1;
				triangles[6 * i + 2] = v + 2;
				triangles[6 * i + 3] = v + 1;
				triangles[6 * i + 4] = v + 3;
				triangles[6 * i + 5] = v + 2;
			}
		}
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();

		var filter = GetComponent<MeshFilter>();
		if (filter != null) { filter.sharedMesh = mesh; }
		var meshCollider = GetComponent<MeshCollider>();
		if (meshCollider != null) { meshCollider.sharedMesh = mesh; }
	}
}

// Changes a SplineMesh's vertices, normals, tangents and uvs while it is built; each gets the mesh and the
// spline parameter of the vertex and returns the new value.
public abstract class SplineMeshModifier : MonoBehaviour {
	public abstract Vector3 ModifyVertex(SplineMesh splineMesh, Vector3 vertex, float splineParam);
	public abstract Vector3 ModifyNormal(SplineMesh splineMesh, Vector3 normal, float splineParam);
	public abstract Vector4 ModifyTangent(SplineMesh splineMesh, Vector4 tangent, float splineParam);
	public abstract Vector2 ModifyUV(SplineMesh splineMesh, Vector2 uvCoord, float splineParam);
}
