using UnityEngine;

/// <summary>
/// Blows wind along direction, its strength swinging within strengthRange (x min, y max) once per
/// gustPeriod, and hands it each frame to every enabled WindListener.
/// </summary>
public class WindManager : MonoBehaviour {
	public Vector2 strengthRange = new Vector2(0, 15);
	public Vector3 direction = Vector3.right;
	public float gustPeriod = 4;

	public float strength { get; private set; }

	void Update() {
		strength = Mathf.Lerp(strengthRange.x, strengthRange.y, 0.5f - 0.5f * Mathf.Cos(2 * Mathf.PI * Time.time / gustPeriod));
		foreach (var listener in PoolActive<WindListener>.GetObjects()) {
			listener.ApplyWind(direction, strength);
		}
	}
}
