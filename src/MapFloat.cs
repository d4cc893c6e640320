using System;
using UnityEngine;

/// <summary>
/// Maps a value from the range `from` to the range `to`, clamped to the ends.
/// </summary>
[Serializable]
public class MapFloat {
	public Vector2 from = new Vector2(0f, 1f);
	public Vector2 to = new Vector2(0f, 1f);

	public float Lower { get { return to[0]; } }
	public float Upper { get { return to[1]; } }

	public MapFloat() {
	}

	public MapFloat(float fromMin, float fromMax, float toMin, float toMax) {
		from = new Vector2(fromMin, fromMax);
		to = new Vector2(toMin, toMax);
	}

	public float Map(float v) {
		return Map(v, from.x, from.y, to.x, to.y, true);
	}

	public static float Map(float v, float fromMin, float fromMax, float toMin, float toMax, bool clamp) {
		return Mapping.Lerp(new Vector2(toMin, toMax), Mapping.Normalize(v, fromMin, fromMax, clamp));
	}
}
