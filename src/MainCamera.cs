using System;
using UnityEngine;

/// <summary>
/// The main camera, found lazily, and a component on it that reports changes of the screen size.
/// </summary>
public class MainCamera : MonoBehaviour {
	static Camera instance;
	static MainCamera behaviour;

	public static Camera Instance {
		get {
			if (instance == null) { instance = Camera.main; }
			return instance;
		}
	}

	/// <summary>
	/// This component on the main camera, added when missing.
	/// </summary>
	public static MainCamera Behaviour {
		get {
			if (behaviour == null && Instance != null) {
				behaviour = Instance.GetComponent<MainCamera>();
				if (behaviour == null) { behaviour = Instance.gameObject.AddComponent<MainCamera>(); }
			}
			return behaviour;
		}
	}

	/// <summary>
	/// Raised with the old and the new screen size.
	/// </summary>
	public event Action<Vector2, Vector2> onResolutionChange;

	Vector2 screenSize;

	void Awake() {
		screenSize = new Vector2(Screen.width, Screen.height);
	}

	void Update() {
		var size = new Vector2(Screen.width, Screen.height);
		if (size != screenSize) {
			var old = screenSize;
			screenSize = size;
			if (onResolutionChange != null) { onResolutionChange(old, size); }
		}
	}
}
