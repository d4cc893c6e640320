using UnityEngine;

/// <summary>
/// Small number mappings between ranges.
/// </summary>
public static class Mapping {
	/// <summary>
	/// Where v lies between a and b: a gives 0, b gives 1. An empty range gives 0 below a and 1
	/// from a on.
	/// </summary>
	public static float Normalize(float v, float a, float b, bool clamp = false) {
		if (a == b) {
			return v < a ? 0f : 1f;
		}
		var t = (v - a) / (b - a);
		return clamp ? Mathf.Clamp01(t) : t;
	}

	public static float Lerp(Vector2 range, float t) {
		return range.x + (range.y - range.x) * t;
	}

	public static float Clamped(this float v, Vector2 range) {
		return Mathf.Clamp(v, range.x, range.y);
	}
}
