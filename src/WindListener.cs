using UnityEngine;

/// <summary>
/// Receives the wind from WindManager while enabled and passes it to the wind receivers on its
/// GameObject.
/// </summary>
public class WindListener : PoolActive<WindListener> {
	public void ApplyWind(Vector3 direction, float strength) {
		foreach (var receiver in GetComponents<ApplyWindToShader>()) {
			receiver.ApplyWind(direction, strength);
		}
		foreach (var receiver in GetComponents<ApplyTorqueController>()) {
			receiver.ApplyWind(direction, strength);
		}
	}
}
