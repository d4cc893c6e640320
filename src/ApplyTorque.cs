using UnityEngine;

/// <summary>
/// Tips its Rigidbody around z: steadily with the wind, and with one push away from the given
/// position when shaping starts.
/// </summary>
public class ApplyTorque : MonoBehaviour {
	public float windFactor = 1;
	public float shapingImpulse = 1;
	Rigidbody body;

	void Awake() {
		body = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Called every frame while wind blows: a torque of strength * windFactor, given as this frame's
	/// share. Wind to the right tips the body clockwise.
	/// </summary>
	public void ApplyWind(Vector3 direction, float strength) {
		body.AddTorque(Vector3.Cross(Vector3.up, direction) * (strength * windFactor * Time.deltaTime), ForceMode.Impulse);
	}

	/// <summary>
	/// A body right of position (or on it) tips clockwise, one left of it counter-clockwise.
	/// </summary>
	public void Apply(Vector3 position) {
		body.AddTorque(new Vector3(0, 0, -Mathf.Sign(transform.position.x - position.x) * shapingImpulse), ForceMode.Impulse);
	}
}
