using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of UI hints that fade away on some pointer gesture. Update keeps mouseDelta, the mouse
/// movement since button 0 went down in screen fractions (1 = the screen's width or height);
/// fadeOut fades the UI's graphics out and then deactivates it.
/// </summary>
public class FadeOutUI : MonoBehaviour {

	public float fadeDuration = 0.5f;

	protected bool faded;
	protected Vector2 mouseDelta;
	private Vector2 pressPosition;

	protected virtual void Update() {
		Vector2 position = Input.mousePosition;
		position.x /= Screen.width;
		position.y /= Screen.height;
		if (Input.GetMouseButtonDown(0)) {
			pressPosition = position;
		}
		mouseDelta = position - pressPosition;
	}

	/// <summary>
	/// Sets faded at once, so callers start it only once.
	/// </summary>
	protected IEnumerator fadeOut() {
		faded = true;
		Graphic[] graphics = GetComponentsInChildren<Graphic>();
		float[] alphas = new float[graphics.Length];
		for (int i = 0; i < graphics.Length; i++) {
			alphas[i] = graphics[i].color.a;
		}
		for (float t = 0; t < fadeDuration; t += Time.deltaTime) {
			SetAlpha(graphics, alphas, 1 - t / fadeDuration);
			yield return null;
		}
		SetAlpha(graphics, alphas, 0);
		gameObject.SetActive(false);
	}

	static void SetAlpha(Graphic[] graphics, float[] alphas, float factor) {
		for (int i = 0; i < graphics.Length; i++) {
			Color color = graphics[i].color;
			color.a = alphas[i] * factor;
			graphics[i].color = color;
		}
	}
}
