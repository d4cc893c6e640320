using UnityEngine;

/// <summary>
/// Gives a DraggableEvents body Draggable's swipe impulse: a drag that ends within
/// swipeDurationThreshold seconds pushes the body left or right by the sign of the last pointer
/// move.
/// </summary>
[RequireComponent(typeof(DraggableEvents))]
public class ApplyForceOnSwipe : MonoBehaviour {

	public float swipeImpulseStrength = 100;
	public float swipeDurationThreshold = 0.5f;

	private DraggableEvents draggable;

	void Awake() {
		draggable = GetComponent<DraggableEvents>();
		draggable.swipeDragged += OnSwipe;
	}

	void OnDestroy() {
		draggable.swipeDragged -= OnSwipe;
	}

	void OnSwipe() {
		if (Time.time - draggable.dragStartTime < swipeDurationThreshold) {
			draggable.body.AddForce(Vector3.right * Mathf.Sign(draggable.pointerDeltaX) * swipeImpulseStrength, ForceMode.Impulse);
		}
	}
}
