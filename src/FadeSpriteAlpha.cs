/*
 * Points the inherited alpha fade at a SpriteRenderer's color instead of an image.
 */
using UnityEngine;

public class FadeSpriteAlpha : FadeImageAlpha {

	public SpriteRenderer sprite;

	protected override bool GraphicsSet {
		get { return sprite != null; }
	}

	protected override Color Color {
		get { return sprite.color; }
		set { sprite.color = value; }
	}
}
