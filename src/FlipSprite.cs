/*
 * Mirrors a child named Visuals, or else Sprite, horizontally so that the sign of its x scale
 * follows the MoveOnSpline direction; direction 0 keeps the last facing.
 */
using UnityEngine;

public class FlipSprite : MonoBehaviour {

	private Transform sprite;
	private MoveOnSpline moveOnSpline;
	private int direction;

	void Start () {
		sprite = transform.Find("Visuals");
		if (sprite == null) {
			sprite = transform.Find("Sprite");
		}
		if (sprite == null) {
			return;
		}
		moveOnSpline = GetComponent<MoveOnSpline>();
		if (moveOnSpline != null) {
			direction = moveOnSpline.direction;
		}
	}

	void Update () {
		if (moveOnSpline == null) {
			return;
		}
		direction = moveOnSpline.direction;
		if (direction != 0) {
			Vector3 tmp = sprite.localScale;
			// Flips only on a sign mismatch, so the scale's magnitude is kept and no frame flips
			// twice.
			if (direction > 0 && tmp.x < 0 || direction < 0 && tmp.x > 0) {
				tmp.x *= -1;
				sprite.localScale = tmp;
			}
		}
	}
}
