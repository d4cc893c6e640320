/*
 * Lets the player pan the camera with a one-finger or mouse drag and zoom along z with a
 * two-finger pinch. All input uses screen positions normalized to 0-1, so motion does not depend
 * on resolution. A drag moves a clamped target, and the camera eases toward it by dampFactor each
 * frame. Releasing adds a flick and tweens to the clamped target with Go. A pinch moves a clamped
 * z target, and the horizontal limits shrink with zoom. Widescreen or 4:3 limits are chosen once
 * in Start.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityDebugger;

public class PlayerControlledCamera : MonoBehaviour 
{
	[FormerlySerializedAs("influence")]
	public float						pixelToWorldUnits			= 1f;			//player finger boundingbox fullscreen drag => pixelToWorldUnits * (2*maxcamposx, 2*maxcamposy)
	public float						dampFactor					= 0.0166f;		//(0...1]
	public float						flickFactor					= 3f;			//factor of mouse movement for flick

	public float 						tweenDuration				= 0.5f;			//tween for flick, duration
	public GoEaseType					easeType					= GoEaseType.CubicOut;

	public Vector2						verticalLimits				= new Vector2(-28.2f, 22.6f);
	public Vector2						horizontalLimits4_3			= new Vector2(-12.05f, 11.14f);
	[FormerlySerializedAs("horizontalLimits")]
	public Vector2						horizontalLimitsWide		= new Vector2(-12.05f, 11.14f);

	public float						zoomSpeed					= 0.5f;
	public Vector2						zoomLimits4_3				= new Vector2(-30f, -5f);
	public Vector2						zoomLimitsWide				= new Vector2(-30f, -5f);
	public float						zoomDampFactor				= 1f;

	private Vector2 					lastMousePos				= new Vector2(0,0);
	private Vector2 					targetXY					= Vector2.zero;
	private float 						targetZ						= 0;
	private GoTween 					tween						= null;
	private bool						pinchGesture				= false;
	private Vector2 					zoomLimits;
	private Vector3						horizontalLimits;
	private Vector2						adaptedHorizontalLimits;

	// Use this for initialization
	void Start () 
	{
		tween = null;
		// Chosen once here, so a later change of aspect ratio keeps the old limits.
		zoomLimits = Camera.main.IsWideScreen()? zoomLimitsWide : zoomLimits4_3;
		horizontalLimits = Camera.main.IsWideScreen()? horizontalLimitsWide : horizontalLimits4_3;
		adaptedHorizontalLimits = horizontalLimits;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Exactly two touches mean pinch zoom; any other count is handled as a single pointer
		// through Unity's mouse input.
		if (UnityEngine.Input.touchCount == 2)
		{
			// On the second finger's first frame the z target restarts from the current depth, and
			// pinchGesture tells the next drag to re-anchor.
			if (Input.GetTouch(1).phase == TouchPhase.Began)
			{
				targetZ = transform.position.z;
				pinchGesture = true;
			}

			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			Vector2 z1 = normalizeScreenPos(touchZero.position);
			Vector2 z2 = normalizeScreenPos(touchOne.position);
			// Each touch's position one frame earlier, found by subtracting its normalized
			// deltaPosition.
			Vector2 z1Before = z1 - normalizeScreenPos(touchZero.deltaPosition);
			Vector2 z2Before = z2 - normalizeScreenPos(touchOne.deltaPosition);
			
			float prevTouchDeltaMag = (z1Before - z2Before).magnitude;
			float touchDeltaMag = (z1 - z2).magnitude;
			
			// Positive when the fingers move together; distances 0.4 then 0.3 give 0.1, and with
			// zoomSpeed 0.5 targetZ rises by 0.05.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			targetZ += deltaMagnitudeDiff * zoomSpeed;
			// With the default limits, z stays within -30 to -5.
			targetZ = Mathf.Clamp(targetZ, zoomLimits[0], zoomLimits[1]);

			// With zoomDampFactor 1 the camera jumps straight to targetZ; smaller values ease
			// toward it.
			transform.PositionZ(transform.position.z + (targetZ - transform.position.z) * zoomDampFactor);

			//adjust horizontal Limits with zoom
			float t = Mathf.InverseLerp(zoomLimits[0], zoomLimits[1], transform.position.z);
			// t is 0 at the lower zoom limit and 1 at the upper; z -17.5 with -30..-5 gives 0.5,
			// which shrinks -12.05..11.14 to about -6.03..5.57.
			adaptedHorizontalLimits = horizontalLimits * t;

			targetXY.x = Mathf.Clamp(targetXY.x, adaptedHorizontalLimits[0], adaptedHorizontalLimits[1]);
			targetXY.y = Mathf.Clamp(targetXY.y, verticalLimits[0], verticalLimits[1]);

			// During a pinch, x and y snap straight to the clamped target without damping.
			transform.PositionX(transform.position.x + (targetXY.x - transform.position.x));
			transform.PositionY(transform.position.y + (targetXY.y - transform.position.y));
		}
		else
		{
			if (Input.GetMouseButtonDown (0)) 
			{
				lastMousePos = normalizeScreenPos (Input.mousePosition);
				// Anchors the target at the camera's position, dropping z, and removes any running
				// flick tween so it does not fight the drag.
				targetXY = transform.position;				

				if (tween != null)
				{
					Go.removeTween (tween);
				}
			} 
			else if (Input.GetMouseButton (0)) 
			{
				// When a pinch ends with one finger still down, re-anchoring stops the jump
				// between finger positions from counting as a drag.
				if(pinchGesture)
				{
					pinchGesture = false;
					lastMousePos = normalizeScreenPos (Input.mousePosition);
					targetXY = transform.position;
				}

				Vector2 mouseDelta = normalizeScreenPos (Input.mousePosition) - lastMousePos;
				lastMousePos = normalizeScreenPos (Input.mousePosition);
				
				// A drag of 0.1 screen width with pixelToWorldUnits 1 moves the target 0.1 units.
				targetXY += mouseDelta * pixelToWorldUnits;
				
				Debugger.Log("mouseDelta: " + mouseDelta + " targetXY: " + targetXY);
				targetXY.x = Mathf.Clamp(targetXY.x, adaptedHorizontalLimits[0], adaptedHorizontalLimits[1]);
				targetXY.y = Mathf.Clamp(targetXY.y, verticalLimits[0], verticalLimits[1]);

				Debugger.Log("clamped targetxy: " + targetXY);
				// Covers a dampFactor share of the remaining distance each frame; 0.0166 with 10
				// units left moves about 0.17.
				transform.PositionX (transform.position.x + (targetXY.x - transform.position.x) * dampFactor);
				transform.PositionY (transform.position.y + (targetXY.y - transform.position.y) * dampFactor);
			} 
			else if (Input.GetMouseButtonUp (0)) 
			{
				Vector2 dragDelta = normalizeScreenPos (Input.mousePosition) - lastMousePos;
				lastMousePos = normalizeScreenPos (Input.mousePosition);
				
				// The release frame's delta, multiplied by flickFactor (default 3), throws the
				// target further.
				targetXY += dragDelta * pixelToWorldUnits * flickFactor;
				
				targetXY.x = Mathf.Clamp(targetXY.x, horizontalLimits[0], horizontalLimits[1]);
				targetXY.y = Mathf.Clamp(targetXY.y, verticalLimits[0], verticalLimits[1]);
				
				Vector3 targetVec = targetXY;
				targetVec.z = transform.position.z;
				// Tweens to the target at the current z; the tween is stored so the next press can
				// remove it.
				tween = Go.to (transform, tweenDuration, new GoTweenConfig ().position (targetVec, false).setEaseType (easeType));
			}
		}
	}

	public void OnEnable()
	{
		//initially adapt horizontalLimits
		float t = Mathf.InverseLerp(zoomLimits[0], zoomLimits[1], transform.position.z);
		// Same scaling as during a pinch, so drags respect the zoom on enable.
		adaptedHorizontalLimits = horizontalLimits * t;
	}

	private Vector2 normalizeScreenPos(Vector2 screenPos)
	{
		// Divides by the screen size to map pixels to 0-1; deltas can use it too, because the
		// division is linear.
		Vector2 normalizedPos = screenPos;
		normalizedPos.x /= Screen.width;
		normalizedPos.y /= Screen.height;
		return normalizedPos;
	}
}
