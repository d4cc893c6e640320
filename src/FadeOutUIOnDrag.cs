/*
 * Fades the UI out when the primary button drags the pointer.
 */
using UnityEngine;

public class FadeOutUIOnDrag : FadeOutUI {

	protected override void Update() {
		base.Update();

		if (faded) {
			return;
		}

		if (Input.GetMouseButton(0) && mouseDelta.magnitude > 0.1f) {
			StartCoroutine(fadeOut());
		}
	}
}
