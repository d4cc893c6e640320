/*
 * Drives a MoveOnSpline through a list of target transforms one at a time, each call to Move
 * starting the move to the current target. Targets carrying a SplineAligned on a spline are routed
 * to that spline position; others are reached through their screen point or, with keepOnSpline,
 * the closest parameter on the mover's current spline. Listeners on the mover's targetReached and
 * stoppedMoving relay arrival and, with restartUntilAtTarget, retry a cancelled move.
 */
using UnityEngine;
using UnityEngine.Events;

public class MoveOnSplineTo : MonoBehaviour {

    [Tooltip ("A list of targets that are moved to, one after another")]
    public Transform[] targets;
    [Tooltip ("What to move")]
    public MoveOnSpline mover;
    [Tooltip ("If character is stopped and first target has not beenr eached we will start walking to target again until we're there")]
    public bool restartUntilAtTarget;
    [Tooltip ("Start at first target again when all targets are traversed")]
    public bool loop;
    [Tooltip ("Ignore commands while already moving (won't remember it either)")]
    public bool blockedWhileMoving = true;
    [Tooltip ("wheter or not MOveOnSpline should send out cantReach event if no route was found")]
    public bool showFailure = true;
    [Tooltip ("Stay on the same spline only move to specified parameter")]
    public bool keepOnSpline;

    public bool success;

    [Tooltip ("Sent when 'mover' reached the target it's moving to")]
    public UnityEvent targetReached;

    int moveIndex = 0;

    void Start () {
        moveIndex = 0;
    }

    [System.Obsolete ("use Move() instead")]
    public void StartMoveFromAnimationEvent () {
        Move ();
    }

    public void Move () {
        success = false;
        // Past the last target without loop, Move does nothing. A null target is skipped by
        // advancing the index; a failed move leaves the index, so the next call retries the same
        // target.
        if (moveIndex < targets.Length) {
            var target = targets[moveIndex];
            var targetIsNull = target == null;
            if (targetIsNull) { success = false; } else {
                var targetSpl = target.GetComponent<SplineAligned> ();
                if (targetSpl != null && targetSpl.Spline != null) {
                    success = MoveTo (targetSpl);
                } else {
                    success = MoveTo (target);
                }
            }

            if (targetIsNull || success) {
                if (success) {
                    // These listeners are removed on arrival or restart; a cancellation without
                    // restart leaves them attached, so they are removed first to be added once.
                    mover.targetReached.RemoveListener (OnTargetReached);
                    mover.stoppedMoving.RemoveListener (OnMoveCancelled);
                    mover.targetReached.AddListener (OnTargetReached);
                    mover.stoppedMoving.AddListener (OnMoveCancelled);
                }
                moveIndex++;
                // With loop the index wraps, e.g. with three targets 2 becomes 3 and then 0.
                if (loop) { moveIndex = moveIndex % targets.Length; }
            }
        }
    }

    bool MoveTo (Transform target) {
        // With blockedWhileMoving, a request during a running move is dropped and returns false.
        if (target != null && (!blockedWhileMoving || !mover.moving)) {
            if (keepOnSpline) {
                var targetParam = mover.Spline.GetClosestPointParam (target.position);
                return mover.startMoving (targetParam, showFailure);
            } else {
                Vector2 targetScreenPos = Camera.main.WorldToScreenPoint (target.position);
                return mover.MoveTo (targetScreenPos, showFailure);
            }
        }
        return false;
    }

    bool MoveTo (SplineAligned splinePosition) {
        if (splinePosition != null && splinePosition.Spline != null && (!blockedWhileMoving || !mover.moving)) {
            return mover.MoveTo (splinePosition, showFailure);
        }
        return false;
    }

    /// <summary>
    /// MoveOnSpline raises targetReached before stoppedMoving, so removing both listeners here
    /// keeps an arrival from also counting as a cancellation.
    /// </summary>
    void OnTargetReached () {
        mover.targetReached.RemoveListener (OnTargetReached);
        mover.stoppedMoving.RemoveListener (OnMoveCancelled);
        targetReached.Invoke ();
    }

    void OnMoveCancelled () {
        // Interrupted moves are resumed by the mover itself, so only real stops restart; stepping
        // the index back, wrapping like Move, retries the same target.
        if (restartUntilAtTarget && !mover.isInterrupting) {
            mover.targetReached.RemoveListener (OnTargetReached);
            mover.stoppedMoving.RemoveListener (OnMoveCancelled);
            // Move already advanced the index, so it steps back one, e.g. with three targets index
            // 1 becomes 0 and index 0 becomes 2.
            moveIndex = (moveIndex + targets.Length - 1) % targets.Length;
            Move ();
        }
    }
}
