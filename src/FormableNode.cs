/*
 * Holds an x/y rectangle limiting where a spline node may be placed. The rectangle comes from a
 * BoxCollider's world bounds at Start, after which the collider is disabled. Helper methods clamp
 * positions into the rectangle, test the vertical range and measure vertical position as a
 * fraction. UpdatePosition moves the object and raises positionUpdated for listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class FormableNode : MonoBehaviour {
	[HideInInspector]
	public SplineNode splineNode;

	[HideInInspector]
	public Rect limits = new Rect(0, 0, 0, 0);

	[HideInInspector]
	public Vector3 lastPosAtLimit;

	[HideInInspector]
	public Vector3 lastPosOverLimit;
	[HideInInspector]
	public Vector3 toPosOverLimit;
	[HideInInspector]
	public Vector3 posWhileOverLimit;

	public UnityEvent positionUpdated;

	// Use this for initialization
	protected virtual void Start () {
		splineNode = GetComponent<SplineNode>();
		var limitsCollider = GetComponent<BoxCollider>();
		if (limitsCollider != null) {
			setLimits(limitsCollider.bounds);
			limitsCollider.enabled = false;
		}
	}
	
	public void setLimits(Bounds bounds){
		// Only x and y of the bounds are kept, so the limits form a 2D rectangle in world space.
		limits = new Rect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
	}
	
	public bool overVerticalLimits(Vector3 pos) {
		return pos.y < limits.yMin || pos.y > limits.yMax;
	}

	// returns the position with new x and y
	public Vector3 getPosInsideLimits(Vector3 pos, float offset = 0.0f) {
 		Vector3 newPos = pos;
		// Each axis on or past an edge is pinned to that edge moved inward by offset: x at xMin
		// with offset 0.5 becomes xMin + 0.5. The z coordinate is untouched.
		if (newPos.x <= limits.xMin) {
			newPos.x = limits.xMin + offset;
		}

		if (newPos.y <= limits.yMin) {
			newPos.y = limits.yMin + offset;
		}
		if (newPos.x >= limits.xMax) {
			newPos.x = limits.xMax - offset;
		}
		if (newPos.y >= limits.yMax) {
			newPos.y = limits.yMax - offset;
		}
		return newPos;
	}

	public Vector3 getPosInsideVerticalLimits(Vector3 position, float offset = 0.0f) {
		Vector3 newPos = position;
		if (newPos.y <= limits.yMin) {
			newPos.y = limits.yMin + offset;
		}
		else  if (newPos.y >= limits.yMax) {
			newPos.y = limits.yMax - offset;
		}
		return newPos;
	}

	public Vector3 getPosInsideHorizontalLimits(Vector3 position, float offset = 0.0f) {
		Vector3 newPos = position;
		if (newPos.x <= limits.xMin) {
			newPos.x = limits.xMin + offset;
		}
		else  if (newPos.x >= limits.xMax) {
			newPos.x = limits.xMax - offset;
		}
		return newPos;
	}

	public float getNormalizedDistanceToVerticalLimits() {
		float y = transform.position.y;
		// Gives 0 at the center and 1 at either edge: with center 0, yMax 4 and y 2, the result is
		// 0.5. InverseLerp caps values past an edge at 1.
		if (y > limits.center.y) {
			return Mathf.InverseLerp(limits.center.y, limits.yMax, y);
		} else {
			return Mathf.InverseLerp(limits.center.y, limits.yMin, y);
		}
	}

	public float getNormalizedVerticalPosition() {
		float y = transform.position.y;
		float normalized = Mathf.InverseLerp(limits.yMin, limits.yMax, y);
		return Mathf.Clamp(normalized, 0f, 1f);
	}

	/// <summary>
	/// Zero while limits are still the default empty rectangle.
	/// </summary>
	public float getVerticalLimitSize() {
		return limits.yMax - limits.yMin;
	}

	public void UpdatePosition(Vector3 position) {
		transform.position = position;
		SendPositionUpdated();
	}

	public void SendPositionUpdated() {
		positionUpdated.Invoke();
	}	

}
