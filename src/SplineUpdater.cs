using UnityEngine;

/// <summary>
/// Rebuilds the paths below it once a dragged object below it has come to rest.
/// </summary>
public class SplineUpdater : MonoBehaviour {
	/// <summary>
	/// Listens from Start, once the objects below exist; DraggableEvents raises its stop event only
	/// when it finds this component.
	/// </summary>
	void Start() {
		foreach (var draggable in GetComponentsInChildren<DraggableEvents>(true)) {
			draggable.stopDragged += UpdatePaths;
		}
	}

	void UpdatePaths() {
		foreach (var intersector in GetComponentsInChildren<Intersector>()) {
			intersector.UpdateData();
		}
	}
}
