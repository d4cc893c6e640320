/*
 * Keeps this object at a target's position plus an offset, optionally shifted ahead along the
 * target's velocity and never moving back in x. Without a non-kinematic Rigidbody it sets the
 * position each Update. With one, FixedUpdate pushes it toward the same point by a force scaled by
 * distance through distanceToDamping. With moveToTarget the offset shrinks from its starting value
 * to zero over moveToDuration.
 */
using UnityEngine;

public class Follow : MonoBehaviour {

	public GameObject target;
	public Vector3 offset;
	public bool followRotation;
	public float forceStrength = 1;
	public MapFloat distanceToDamping = new MapFloat(0, 3f, 0, 1f);
	public bool keepOffset = true;
	public bool moveToTarget = false;
	public float moveToDuration = 1f; 

	private Rigidbody body;
	private Rigidbody targetBody;
	private Velocity targetVelocity;
	public bool lookAhead = false;
	public float lookAheadFactor = 1f;

	public bool neverMoveBack = false;
	private float lastX;

	public GameObject Target {
		get {
			return target;
		}
		// Assigning captures the current separation as the offset and restarts the move-to timing;
		// OnEnable reassigns target so that this runs.
		set  {
			 target = value;
			if (target != null) {
				if (keepOffset || moveToTarget) {
					offset = transform.position - target.transform.position;
					initialOffset = offset;
					startTime = Time.time;
					endTime = startTime + moveToDuration;
				}
				targetBody = target.GetComponent<Rigidbody>();
				targetVelocity = target.GetComponent<Velocity>();
			}
		}
	}

	bool PhysicalBody {
		get { return body != null && !body.isKinematic; }
	} 

	Vector3 TargetVelocity {
		// A Velocity component takes precedence over the Rigidbody; with neither, the velocity is
		// zero.
		get { return targetVelocity != null ? targetVelocity.velocity : targetBody != null ? targetBody.velocity : Vector3.zero; }
	}

	Vector3 TargetPosition {
		get {
			Vector3 pos = target.transform.position + offset + LookAheadOffset;
			if (neverMoveBack) {
				// Ratchets x, and reading this property updates lastX: after a value of 5, a
				// target at 3 still yields 5.
				pos.x = Mathf.Max(pos.x, lastX);
				lastX = pos.x;
			}
			return pos;
		}
	}

	Vector3 LookAheadOffset {
		get {
			return lookAhead ? TargetVelocity * lookAheadFactor : Vector3.zero;
		}
	}

	private Vector3 initialOffset;
	private float startTime;
	private float endTime; 

	void Awake() {
		initialOffset = offset;
	}

	void OnEnable () {
		Target = target;
		body = GetComponent<Rigidbody>();
		lastX = transform.position.x;
	}
	
	void Update () {
		if (target != null && !PhysicalBody) {
			// The first frame past endTime still runs, so the offset ends at zero.
			if (moveToTarget && Time.time - Time.deltaTime < endTime) {
				offset = initialOffset * (1 - Mathf.InverseLerp(startTime, endTime, Time.time));
			}
			transform.position = TargetPosition;
			if (followRotation) {
				transform.rotation = target.transform.rotation;
			}
		}
	}

	void FixedUpdate() {
		if (target != null && PhysicalBody) {
			Vector3 d = TargetPosition - transform.position;
			float s = distanceToDamping.Map(d.magnitude) * forceStrength;
			d.Normalize();
			body.AddForce(d * s * Time.deltaTime);
		}
	}
}
