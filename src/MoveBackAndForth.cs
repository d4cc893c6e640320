using System.Collections;
using UnityEngine;

/// <summary>
/// Patrols its path: walks to the path's limit in its patrol direction, turns there, and after
/// each arrival waits, then picks its next target through NewTarget.
/// </summary>
public class MoveBackAndForth : MoveOnSpline {
	[Tooltip("Seconds to wait after reaching a target")]
	public float waitAtTarget = 1f;

	int patrolDirection = 1;

	/// <summary>
	/// The walking direction of the current route; when there is none, the patrol direction,
	/// which the setter changes.
	/// </summary>
	public override int direction {
		get {
			var d = base.direction;
			return d != 0 ? d : patrolDirection;
		}
		protected set { patrolDirection = value; }
	}

	protected override void Start() {
		base.Start();
		targetReached.AddListener(OnTargetReached);
		NewTarget();
	}

	void OnTargetReached() {
		StartCoroutine(WalkOn());
	}

	IEnumerator WalkOn() {
		yield return new WaitForSeconds(waitAtTarget);
		if (!moving) { NewTarget(); }
	}

	/// <summary>
	/// Walks to the limit of the path in the patrol direction; at that limit already, turns
	/// and walks to the other one.
	/// </summary>
	protected virtual void NewTarget() {
		var path = Spline.GetComponent<Intersector>();
		var limits = path != null ? path.limits : new Vector2(0f, 1f);
		var target = direction > 0 ? limits.y : limits.x;
		if ((target - Parameter) * direction <= 0.001f) {
			direction *= -1;
			target = direction > 0 ? limits.y : limits.x;
		}
		startMoving(target, false);
	}
}
