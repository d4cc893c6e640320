using UnityEngine;

/// <summary>
/// Keeps its object at a parameter on a spline and places the transform there, plus an offset.
/// </summary>
public class SplineAligned : MonoBehaviour, ISplinePosition {
	[SerializeField] Spline spline;
	[Tooltip("World-space offset from the spline point")]
	public Vector3 offset;
	[Tooltip("Take the offset from where the object stands at start")]
	public bool keepOffset;
	[Tooltip("Read by movers: lift the object by half its height")]
	public bool autoOffset;
	public bool updateTransform = true;
	public bool rotateWithSpline;

	float parameter;
	bool parameterSet;

	/// <summary>
	/// Setting it keeps the parameter; it goes through SwitchSpline so subclasses hear of it.
	/// </summary>
	public Spline Spline {
		get { return spline; }
		set { SwitchSpline(value); }
	}

	/// <summary>
	/// Until set, this is the point of the spline closest to where the object stands. Setting it
	/// places the transform at once.
	/// </summary>
	public float Parameter {
		get {
			InitParameter();
			return parameter;
		}
		set {
			parameter = value;
			parameterSet = true;
			if (updateTransform) { UpdateTransform(); }
		}
	}

	public float Distance {
		get { return spline.ConvertNormalizedParameterToDistance(Parameter); }
		set { Parameter = Mathf.Clamp01(spline.ConvertDistanceToNormalizedParameter(value)); }
	}

	public Vector3 Position {
		get { return spline.GetPositionOnSpline(Parameter); }
		set { Parameter = spline.GetClosestPointParam(value, 3); }
	}

	public Quaternion Rotation { get { return spline.GetOrientationOnSpline(Parameter); } }

	public virtual Vector3 CurrentOffset { get { return offset; } set { offset = value; } }

	/// <summary>
	/// Largest tilt in degrees that the slope gives the object.
	/// </summary>
	protected virtual float RotationLimit { get { return float.PositiveInfinity; } }

	public bool IsContained(SplineReference splineRef) {
		return splineRef.Contains(spline);
	}

	void InitParameter() {
		if (!parameterSet && spline != null) {
			parameter = spline.GetClosestPointParam(transform.position, 3);
			parameterSet = true;
		}
	}

	protected virtual void Awake() {
		InitParameter();
	}

	protected virtual void Start() {
		InitParameter();
		if (keepOffset && spline != null) { offset = transform.position - spline.GetPositionOnSpline(parameter); }
		CurrentOffset = offset;
		SwitchSpline(spline, true);
		if (updateTransform) { UpdateTransform(); }
	}

	/// <summary>
	/// Places the object every frame, so it follows a spline that is being reshaped.
	/// </summary>
	protected virtual void Update() {
		if (updateTransform) { UpdateTransform(); }
	}

	protected virtual void OnDisable() {
	}

	protected virtual void OnDrawGizmosSelected() {
		if (spline != null) { Gizmos.DrawSphere(Position, .2f); }
	}

	public Vector3 CalculatePosition() {
		return spline.GetPositionOnSpline(Parameter) + CurrentOffset;
	}

	/// <summary>
	/// Euler angles for a spline orientation: a tilt about z by the slope of the ground, within
	/// RotationLimit.
	/// </summary>
	protected Vector3 CalculateRotation(Quaternion splineOrientation) {
		var f = splineOrientation * Vector3.forward;
		var slope = Mathf.Atan2(f.x < 0f ? -f.y : f.y, Mathf.Abs(f.x)) * Mathf.Rad2Deg;
		return new Vector3(0f, 0f, Mathf.Clamp(slope, -RotationLimit, RotationLimit));
	}

	public void UpdateTransform() {
		if (spline == null) { return; }
		transform.position = CalculatePosition();
		if (rotateWithSpline) { transform.rotation = Quaternion.Euler(CalculateRotation(Rotation)); }
	}

	public void Set(Spline s, float p) {
		SwitchSpline(s);
		Parameter = p;
	}

	public void Set(ISplinePosition position) {
		Set(position.Spline, position.Parameter);
	}

	protected virtual void SwitchSpline(Spline s, bool force = false) {
		spline = s;
	}
}
