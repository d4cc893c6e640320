using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of an Image over duration seconds. Subclasses aim it at another graphic by
/// overriding GraphicsSet and Color.
/// </summary>
public class FadeImageAlpha : MonoBehaviour {

	public Image image;
	public float duration = 1f;

	private Coroutine fade;

	protected virtual bool GraphicsSet {
		get { return image != null; }
	}

	protected virtual Color Color {
		get { return image.color; }
		set { image.color = value; }
	}

	/// <summary>
	/// Starts a fade from the current alpha to alpha, replacing a running one.
	/// </summary>
	public void FadeTo(float alpha) {
		if (!GraphicsSet) {
			return;
		}
		if (fade != null) {
			StopCoroutine(fade);
		}
		fade = StartCoroutine(Fade(alpha));
	}

	IEnumerator Fade(float alpha) {
		float start = Color.a;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			SetAlpha(Mathf.Lerp(start, alpha, t / duration));
			yield return null;
		}
		SetAlpha(alpha);
		fade = null;
	}

	void SetAlpha(float alpha) {
		Color color = Color;
		color.a = alpha;
		Color = color;
	}
}
