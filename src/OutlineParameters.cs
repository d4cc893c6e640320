using UnityEngine;
using UnityEngine.Serialization;

/**
 * Contains fields for selection and locked outline in places.
 */
public class OutlineParameters : MonoBehaviour 
{
	
	/**
	 * Color of normal outline 
	 */
	public Color normal;
	/**
	 * Color of selected outline
	 */
	public Color selected;
	/**
	 * Texture of the outline
	 */
	public Texture2D outline;
	/**
	 * Texture of the negative-locked outline that is placed on closed places
	 */
	public Texture2D lockedOverlay;
	/**
	 * The fadeDuration of the outline
	 */
	public float fadeDuration = 0.3f;
	/**
	 * The height of the selection outline
	 */
	[Range(0f, 3)]
	[Tooltip("height of outline in world space")]
	public float height = .2f;
	/**
	 * The height of the locked overlay
	 */
	[Tooltip("height of ocked overlay in world space")]
	public float lockedHeight = 1f;
	/// <summary>
	/// FormerlySerializedAs keeps values saved under the old tiling-factor name, so existing scenes
	/// and prefabs load them into lockedOverlayWidth.
	/// </summary>
	[FormerlySerializedAs("lockedOverlayXTilingFactor")]
	public float lockedOverlayWidth = 2.5f;
	
	void Start () {
		
	}
}
