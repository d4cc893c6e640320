using UnityEngine;

/// <summary>
/// On the main camera: enabled while the camera is being moved by a script or an animation.
/// Enabling announces the camera move and disabling announces its end.
/// </summary>
public class CameraMan : MonoBehaviour {
	void OnEnable() {
		var controller = GameController.Instance;
		if (controller != null) { controller.cameraMoveStarted.Invoke(); }
	}

	void OnDisable() {
		var controller = GameController.Instance;
		if (controller != null) { controller.AnnouceCameraChanged(); }
	}
}
