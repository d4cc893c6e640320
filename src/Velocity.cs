using UnityEngine;

/// <summary>
/// World velocity of this transform, measured after every frame's moves, for objects whose
/// velocity no Rigidbody reports.
/// </summary>
public class Velocity : MonoBehaviour {
	public Vector3 velocity { get; private set; }
	Vector3 lastPosition;

	void OnEnable() {
		lastPosition = transform.position;
		velocity = Vector3.zero;
	}

	void LateUpdate() {
		// A paused frame (time scale 0) keeps the last velocity.
		if (Time.deltaTime > 0) {
			velocity = (transform.position - lastPosition) / Time.deltaTime;
			lastPosition = transform.position;
		}
	}
}
