// Plain stand-in for the Unity engine (UnityEngine.Mesh, MeshFilter), written for this project's scripts; not Unity's code.
namespace UnityEngine {
	// Arrays go in and out as copies, as in Unity.
	public class Mesh : Object {
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector4[] tangs = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];

		public Bounds bounds { get; set; }
		public int vertexCount => verts.Length;
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
		public Vector4[] tangents { get => (Vector4[])tangs.Clone(); set => tangs = (Vector4[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
		// Setting triangles recalculates the bounds, as Unity does.
		public int[] triangles { get => (int[])tris.Clone(); set { tris = (int[])value.Clone(); RecalculateBounds(); } }

		public void Clear() {
			verts = new Vector3[0]; norms = new Vector3[0]; tangs = new Vector4[0]; uvs = new Vector2[0]; tris = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds() {
			if (verts.Length == 0) {
				bounds = new Bounds();
				return;
			}
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (var v in verts) b.Encapsulate(v);
			bounds = b;
		}

		// Each vertex gets the normalized sum of its triangles' face normals.
		public void RecalculateNormals() {
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				var a = verts[tris[i]];
				var face = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
				for (int k = 0; k < 3; k++) n[tris[i + k]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		// Creates an empty mesh when none is set.
		public Mesh mesh {
			get {
				if (sharedMesh == null) sharedMesh = new Mesh();
				return sharedMesh;
			}
			set => sharedMesh = value;
		}
	}
}
