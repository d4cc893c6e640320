// Small working replacement of the SuperSplines spline library (SplineNode), written from its callers; not the library's code.
using UnityEngine;

// One control point of the Spline above it.
public class SplineNode : MonoBehaviour {
	// The spline's "up" at this node, in world space.
	public Vector3 normal = Vector3.up;

	// World position of the node's transform.
	public Vector3 Position {
		get { return transform.position; }
		set { transform.position = value; }
	}
}
