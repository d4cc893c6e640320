// Small working replacement of the SuperSplines spline library (Spline), written from its callers; not the library's code.
using System.Collections.Generic;
using UnityEngine;

// A path through the SplineNodes on its direct children, in child order, in world space. The parameter runs
// 0..1 in proportion to the length along the path. Results follow the nodes as they move: each call checks
// the nodes against the cached ones and rebuilds the length table when something changed.
public class Spline : MonoBehaviour {
	// Hermite: a smooth curve through every node (Catmull-Rom tangents); Linear: straight segments.
	public enum InterpolationMode { Hermite, Linear }

	const int SamplesPerSegment = 16;

	public InterpolationMode interpolationMode;

	readonly List<SplineNode> scan = new List<SplineNode>();
	SplineNode[] nodes = new SplineNode[0];
	Vector3[] points = new Vector3[0];
	InterpolationMode builtMode;
	float[] lengths = new float[0]; // length from the start to each sample
	float length;

	public SplineNode[] SplineNodes {
		get { Refresh(); return (SplineNode[])nodes.Clone(); }
	}

	public List<SplineNode> splineNodesArray {
		get { Refresh(); return new List<SplineNode>(nodes); }
	}

	public int SegmentCount {
		get { Refresh(); return Mathf.Max(0, nodes.Length - 1); }
	}

	public Vector3 GetPositionOnSpline(float param) {
		Refresh();
		int segment;
		float u;
		Locate(param, out segment, out u);
		return Point(segment, u);
	}

	// Unit direction of increasing parameter.
	public Vector3 GetTangentToSpline(float param) {
		Refresh();
		int segment;
		float u;
		Locate(param, out segment, out u);
		return Derivative(segment, u).normalized;
	}

	// The nodes' normals, blended along each segment.
	public Vector3 GetNormalToSpline(float param) {
		Refresh();
		if (nodes.Length == 0) { return Vector3.up; }
		int segment;
		float u;
		Locate(param, out segment, out u);
		if (nodes.Length == 1) { return nodes[0].normal.normalized; }
		return Vector3.Lerp(nodes[segment].normal, nodes[segment + 1].normal, u).normalized;
	}

	// Forward along the tangent, up along the normal.
	public Quaternion GetOrientationOnSpline(float param) {
		return Quaternion.LookRotation(GetTangentToSpline(param), GetNormalToSpline(param));
	}

	// The parameter in [start, end] of the point nearest to point: samples every step, then each iteration
	// searches around the best sample with a ten times finer step.
	public float GetClosestPointParam(Vector3 point, int iterations = 3, float start = 0f, float end = 1f, float step = 0.01f) {
		Refresh();
		float lo = start, hi = end, best = start;
		for (int it = 0; it <= iterations; it++) {
			int count = Mathf.Max(1, Mathf.CeilToInt((hi - lo) / step - 0.001f));
			double bestDistance = double.MaxValue;
			for (int i = 0; i <= count; i++) {
				float t = i == count ? hi : lo + i * step;
				int segment;
				float u;
				Locate(t, out segment, out u);
				var v = Point(segment, u) - point;
				double d = (double)v.x * v.x + (double)v.y * v.y + (double)v.z * v.z; // double keeps far points precise
				if (d < bestDistance) {
					bestDistance = d;
					best = t;
				}
			}
			lo = Mathf.Max(start, best - step);
			hi = Mathf.Min(end, best + step);
			step /= 10;
		}
		return best;
	}

	public float ConvertNormalizedParameterToDistance(float param) {
		Refresh();
		return param * length;
	}

	// Clamped to 0..1.
	public float ConvertDistanceToNormalizedParameter(float distance) {
		Refresh();
		return length > 0 ? Mathf.Clamp01(distance / length) : 0;
	}

	void Refresh() {
		scan.Clear();
		for (int i = 0; i < transform.childCount; i++) {
			var node = transform.GetChild(i).GetComponent<SplineNode>();
			if (node != null) { scan.Add(node); }
		}
		bool changed = scan.Count != nodes.Length || builtMode != interpolationMode;
		for (int i = 0; !changed && i < nodes.Length; i++) {
			changed = scan[i] != nodes[i] || scan[i].Position != points[i];
		}
		if (!changed) { return; }

		nodes = scan.ToArray();
		points = new Vector3[nodes.Length];
		for (int i = 0; i < nodes.Length; i++) {
			points[i] = nodes[i].Position;
		}
		builtMode = interpolationMode;

		int samples = interpolationMode == InterpolationMode.Linear ? 1 : SamplesPerSegment;
		int segments = Mathf.Max(0, nodes.Length - 1);
		lengths = new float[segments * samples + 1];
		var previous = points.Length > 0 ? points[0] : Vector3.zero;
		for (int s = 0; s < segments; s++) {
			for (int k = 1; k <= samples; k++) {
				var p = Point(s, (float)k / samples);
				int j = s * samples + k;
				lengths[j] = lengths[j - 1] + Vector3.Distance(previous, p);
				previous = p;
			}
		}
		length = lengths[lengths.Length - 1];
	}

	// Turns the normalized parameter into a segment and a position u (0..1) within it through the length table.
	void Locate(float param, out int segment, out float u) {
		segment = 0;
		u = 0;
		if (nodes.Length < 2) { return; }
		int samples = (lengths.Length - 1) / (nodes.Length - 1);
		float d = Mathf.Clamp01(param) * length;
		int lo = 0, hi = lengths.Length - 1;
		while (hi - lo > 1) {
			int mid = (lo + hi) / 2;
			if (lengths[mid] <= d) { lo = mid; } else { hi = mid; }
		}
		float piece = lengths[hi] - lengths[lo];
		float sample = lo + (piece > 0 ? (d - lengths[lo]) / piece : 0);
		segment = Mathf.Min((int)(sample / samples), nodes.Length - 2);
		u = sample / samples - segment;
	}

	Vector3 Point(int s, float u) {
		if (points.Length < 2) { return points.Length == 1 ? points[0] : transform.position; }
		var a = points[s];
		var b = points[s + 1];
		if (interpolationMode == InterpolationMode.Linear) { return Vector3.LerpUnclamped(a, b, u); }
		float u2 = u * u, u3 = u2 * u;
		return (2 * u3 - 3 * u2 + 1) * a + (u3 - 2 * u2 + u) * Slope(s) + (3 * u2 - 2 * u3) * b + (u3 - u2) * Slope(s + 1);
	}

	Vector3 Derivative(int s, float u) {
		if (points.Length < 2) { return Vector3.zero; }
		var a = points[s];
		var b = points[s + 1];
		if (interpolationMode == InterpolationMode.Linear) { return b - a; }
		float u2 = u * u;
		return (6 * u2 - 6 * u) * a + (3 * u2 - 4 * u + 1) * Slope(s) + (6 * u - 6 * u2) * b + (3 * u2 - 2 * u) * Slope(s + 1);
	}

	// Catmull-Rom tangent at node i.
	Vector3 Slope(int i) {
		return (points[Mathf.Min(i + 1, points.Length - 1)] - points[Mathf.Max(i - 1, 0)]) * 0.5f;
	}
}
