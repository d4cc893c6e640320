using UnityEngine;

/// <summary>
/// Helpers on Unity types and numbers that the scripts call as if they were members.
/// </summary>
public static class ExtensionMethods {
	#region Numbers and vectors
	public static float Random(this Vector2 range) {
		return UnityEngine.Random.Range(range.x, range.y);
	}

	public static float Difference(this Vector2 range) {
		return range.y - range.x;
	}

	/// <summary>
	/// Inclusive, in either order of the ends.
	/// </summary>
	public static bool isBetween(this float v, float a, float b) {
		return Mathf.Min(a, b) <= v && v <= Mathf.Max(a, b);
	}

	public static bool isBetween(this float v, Vector2 range) {
		return range.x <= v && v <= range.y;
	}

	/// <summary>
	/// 180 on level ground, more when the forward direction rises.
	/// </summary>
	public static float RotationZ(this Quaternion q) {
		var f = q * Vector3.forward;
		return 180f + Mathf.Atan2(f.y, Mathf.Abs(f.x)) * Mathf.Rad2Deg;
	}

	public static Vector2 Clamp(this Vector2 v, Rect r) {
		return new Vector2(Mathf.Clamp(v.x, r.xMin, r.xMax), Mathf.Clamp(v.y, r.yMin, r.yMax));
	}

	/// <summary>
	/// Keeps x and y between the two corners, in either order; z stays.
	/// </summary>
	public static Vector3 StayInsideLimits2D(Vector3 p, Vector3 min, Vector3 max) {
		p.x = Mathf.Clamp(p.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x));
		p.y = Mathf.Clamp(p.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y));
		return p;
	}

	public static SplineLine.IntersectionType GetContrary(this SplineLine.IntersectionType type) {
		if (type == SplineLine.IntersectionType.FuzzySelf) { return SplineLine.IntersectionType.FuzzyOther; }
		if (type == SplineLine.IntersectionType.FuzzyOther) { return SplineLine.IntersectionType.FuzzySelf; }
		return type;
	}
	#endregion

	#region Rects and bounds
	public static Bounds ToBounds(this Rect r, float z) {
		return new Bounds(new Vector3(r.center.x, r.center.y, z), new Vector3(r.width, r.height, 0f));
	}

	public static Rect ToRect(this Bounds b) {
		return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
	}

	/// <summary>
	/// From the point to the nearest point of the rect; zero inside.
	/// </summary>
	public static Vector2 GetDistance(this Rect r, Vector2 p) {
		return p.Clamp(r) - p;
	}

	public static Rect Expand(this Rect a, Rect b) {
		return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin), Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
	}

	/// <summary>
	/// The world bounds of all renderers below the object, or an empty box at its position.
	/// </summary>
	public static Bounds GetBounds(GameObject go) {
		var bounds = new Bounds(go.transform.position, Vector3.zero);
		var first = true;
		foreach (var r in go.GetComponentsInChildren<Renderer>()) {
			if (first) { bounds = r.bounds; } else { bounds.Encapsulate(r.bounds); }
			first = false;
		}
		return bounds;
	}
	#endregion

	#region Transforms and objects
	public static void PositionX(this Transform t, float x) {
		var p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void PositionY(this Transform t, float y) {
		var p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void PositionZ(this Transform t, float z) {
		var p = t.position;
		p.z = z;
		t.position = p;
	}

	/// <summary>
	/// The hierarchy path, e.g. "Level/Hill/Spline".
	/// </summary>
	public static string GetPath(this GameObject go) {
		var parent = go.transform.parent;
		return parent == null ? go.name : parent.gameObject.GetPath() + "/" + go.name;
	}

	public static string GetPath(this Component c) {
		return c.gameObject.GetPath();
	}
	#endregion

	#region Splines
	/// <summary>
	/// The world bounds of points along the whole spline.
	/// </summary>
	public static Bounds CalculateBounds(this Spline s, Camera camera) {
		var bounds = new Bounds(s.GetPositionOnSpline(0f), Vector3.zero);
		for (var i = 1; i <= 100; i++) {
			bounds.Encapsulate(s.GetPositionOnSpline(i / 100f));
		}
		return bounds;
	}

	public static float GetClosestPointParam(this Spline s, Vector3 point) {
		return s.GetClosestPointParam(point, 3);
	}

	/// <summary>
	/// The parameter of the spline point nearest to the ray's line: sampled in steps of 0.01, then
	/// refined 3 times with a ten times finer step.
	/// </summary>
	public static float GetClosestPointParamToRay(this Spline s, Ray ray) {
		float lo = 0f, hi = 1f, step = 0.01f, best = 0f;
		for (var iteration = 0; iteration <= 3; iteration++) {
			var bestDistance = float.MaxValue;
			var count = Mathf.CeilToInt((hi - lo) / step - 0.001f);
			for (var i = 0; i <= count; i++) {
				var t = i == count ? hi : lo + i * step;
				var d = Vector3.Cross(ray.direction, s.GetPositionOnSpline(t) - ray.origin).sqrMagnitude;
				if (d < bestDistance) {
					bestDistance = d;
					best = t;
				}
			}
			lo = Mathf.Max(0f, best - step);
			hi = Mathf.Min(1f, best + step);
			step /= 10f;
		}
		return best;
	}
	#endregion

	#region Cameras
	public static bool IsWideScreen(this Camera c) {
		return c.aspect > 1.5f;
	}

	/// <summary>
	/// Inside the view: in front of the camera and within the viewport.
	/// </summary>
	public static bool Contains(this Camera c, Vector3 world) {
		var v = c.WorldToViewportPoint(world);
		return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
	}

	/// <summary>
	/// The nearest collider on the given layers under the screen point.
	/// </summary>
	public static bool IsScreenPositionOverObject(this Camera c, Vector2 screenPosition, int layerMask, out RaycastHit hit) {
		return Physics.Raycast(c.ScreenPointToRay(screenPosition), out hit, c.farClipPlane, layerMask);
	}

	public static Rect BoundsToScreenRect(this Camera c, Bounds b) {
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
		for (var i = 0; i < 8; i++) {
			var corner = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
			Vector2 p = c.WorldToScreenPoint(corner);
			min = Vector2.Min(min, p);
			max = Vector2.Max(max, p);
		}
		return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
	}

	/// <summary>
	/// The screen rect laid onto the plane z = worldZ, as flat bounds.
	/// </summary>
	public static Bounds RectToWorldBounds(this Camera c, Rect screen, float worldZ) {
		var a = c.ScreenToWorldPoint(screen.min, worldZ);
		var b = c.ScreenToWorldPoint(screen.max, worldZ);
		return new Bounds((a + b) / 2f, new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), 0f));
	}

	/// <summary>
	/// The point under the screen point on the plane z = worldZ (a world z, not a distance).
	/// </summary>
	public static Vector3 ScreenToWorldPoint(this Camera c, Vector2 screen, float worldZ) {
		var ray = c.ScreenPointToRay(screen);
		return ray.GetPoint((worldZ - ray.origin.z) / ray.direction.z);
	}

	/// <summary>
	/// The ray from the camera through the world point.
	/// </summary>
	public static Ray WorldPointToRay(this Camera c, Vector3 world) {
		return c.ScreenPointToRay(c.WorldToScreenPoint(world));
	}

	/// <summary>
	/// True when no hill or block hides the point from the camera, other than the spline's own
	/// (or, for a crossing, the one it crosses).
	/// </summary>
	public static bool IsVisible(this Camera c, ISplinePosition position, Vector3 world) {
		var ray = c.WorldPointToRay(world);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, Vector3.Distance(ray.origin, world) - 0.01f, LayerMask.GetMask("Hill", "Block"))) { return true; }
		var crossing = position as Intersection;
		return BelongsTo(hit, position.Spline) || crossing != null && crossing.other != null && BelongsTo(hit, crossing.other.Spline);
	}

	static bool BelongsTo(RaycastHit hit, Spline s) {
		return s != null && hit.transform.IsChildOf(s.transform);
	}
	#endregion

	#region Animation and audio
	/// <summary>
	/// True for the clip that weighs most while states blend, so a blended event plays once.
	/// </summary>
	public static bool IsPrevailingAnimation(this AnimationEvent e, Animator animator) {
		return e.animatorClipInfo.weight >= 0.5f;
	}

	/// <summary>
	/// Copies the settings of src onto this source and returns it.
	/// </summary>
	public static AudioSource CloneValues(this AudioSource dst, AudioSource src) {
		dst.clip = src.clip;
		dst.outputAudioMixerGroup = src.outputAudioMixerGroup;
		dst.mute = src.mute;
		dst.bypassEffects = src.bypassEffects;
		dst.playOnAwake = src.playOnAwake;
		dst.loop = src.loop;
		dst.priority = src.priority;
		dst.volume = src.volume;
		dst.pitch = src.pitch;
		dst.panStereo = src.panStereo;
		dst.spatialBlend = src.spatialBlend;
		dst.reverbZoneMix = src.reverbZoneMix;
		dst.dopplerLevel = src.dopplerLevel;
		dst.spread = src.spread;
		dst.minDistance = src.minDistance;
		dst.maxDistance = src.maxDistance;
		dst.enabled = src.enabled;
		return dst;
	}
	#endregion
}
