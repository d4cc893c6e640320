using UnityEngine;
using UnityEngine.UI;

/**
 * This script simulates a parallax background across multiple layers
 */
public class Parallax : MonoBehaviour
{
	/**
	 * The max distance objects(layers) can have before not having any parallax
	 */
	private const float MAX_DISTANCE = 150;
	/**
	 * the original position is usually the camera position on GameObject, but could be set elsewhere.
	 */
	private Vector3 originalPosition;
	/**
	 * The original scale of the game object before parallax 
	 */
	private Vector3 originalScale;
	/**
	 * the parallaxFactor is how much the game object should move according to the camera
	 */
	private float parallaxFactor;
	/**
	 * The z position of the camera
	 */
	private float cameraZ;

	/**
	 * Read by Unity from which Camera to work with.
	 */
	private Camera Cam { get { return Camera.main; } }

	void Awake() {
		originalPosition = transform.position;
		originalScale = transform.localScale;
		cameraZ = Cam.transform.position.z;
		// A layer at z = 75 gives -0.5; anything at z = 150 or beyond is clamped to -1, which
		// cancels the offset completely. Negative z gives a positive factor.
		parallaxFactor = Mathf.Max(-transform.position.z / MAX_DISTANCE, -1);


		//resize the background based on the depth
		if (Cam.orthographic) {
			// The scale follows the same factor as the movement: at z = 75 the layer is scaled to
			// half size.
			transform.localScale = originalScale * (parallaxFactor + 1);
			ApplyParallax(Vector3.zero);
		} else {
			// Parallax is only supported for an orthographic camera, so Update is switched off for
			// a perspective one.
			enabled = false;
		}
			
	}

	void Update()
	{
		Vector3 cameraPos = Cam.transform.position;
		// Only the camera's movement away from its starting z counts, so a camera placed at a
		// fixed depth adds no z offset.
		cameraPos.z -= cameraZ;
		ApplyParallax(cameraPos);
	}

	void ApplyParallax(Vector3 offset)
	{
		transform.position = originalPosition + (originalPosition - offset) * parallaxFactor;
	}


}
