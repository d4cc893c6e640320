using UnityEngine;

/// <summary>
/// On a spline: the surface it is made of, for the footstep sounds of those walking on it.
/// </summary>
public class SplineMaterial : MonoBehaviour {
	public SurfaceType material;
}
