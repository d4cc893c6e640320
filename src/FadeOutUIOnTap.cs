/*
 * Fades the UI out when the primary button is released almost unmoved.
 */
using UnityEngine;

public class FadeOutUIOnTap : FadeOutUI {

	protected override void Update() {
		base.Update();

		if (faded) {
			return;
		}

		if (Input.GetMouseButtonUp(0) && mouseDelta.magnitude < 0.01f) {
			StartCoroutine(fadeOut());
		}
	}
}
