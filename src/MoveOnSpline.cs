/*
 * Moves a SplineAligned object along a route of waypoints that the RouteFinder builds, advancing
 * the spline Distance each frame and changing to the next spline at switch points. MoveTo
 * overloads stop any current move, let the navigator search and post-process a route, then hand it
 * to startMoving, which stores it in path and sets pathNode to its first waypoint. Step advances
 * along pathNode, clamps at each waypoint's targetParameter and calls nextWaypoint, which either
 * changes spline at once or starts the SmoothSwitch coroutine; that coroutine waits for
 * StartSwitchTween to build a two-part tween that carries the object until the switch ends. stop,
 * Interrupt and Freeze react to shaping and camera events registered in Start, and endMoving
 * clears the path and raises targetReached and stoppedMoving.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Debugger = UnityDebugger.Debugger;
using System.Collections;
using System.Collections.Generic;

public class MoveOnSpline : SplineAligned, IMovement {
    /// <summary>
    /// Chooses how a move reacts to shaping or camera events in Start: Interrupt stops and later
    /// resumes the same target, Stop only stops, Pause freezes in place, Adjust reroutes when the
    /// event ends, and None registers no listener.
    /// </summary>
    public enum InterruptionType {
        None = 0,
        Interrupt = 1,
        Stop = 2,
        Pause = 3,
        Adjust = 4
    }

    public float speed = 2f;
    /// <summary>
    /// Multiplies speed only in MoveSpeed, so an animation can scale movement without touching
    /// speed, which Start and nextWaypoint overwrite.
    /// </summary>
    [SerializeField, Tooltip("This is only for animation purposes: animate the movement speed")] float speedFactor = 1f;
    [SerializeField, Tooltip("This is only for animation purposes")] float rotationFactor = 1f;
    public bool useSplineOffsets;

    [SerializeField] InterruptionType whenShaping = InterruptionType.Interrupt;
    [SerializeField] protected InterruptionType whenCameraMoves = InterruptionType.Interrupt;

    public UnityEvent startedMoving, cantReach, targetReached, stoppedMoving, switched;
    public RouteFinder navigator;
    /// <summary>
    /// When above zero, Step ends the move once the spline tangent turns more than this many
    /// degrees away from world right, except while jumping or transitioning; zero disables the
    /// check.
    /// </summary>
    public float angleThreshold;
    /// <summary>
    /// While set, Interrupt does nothing and endMoving keeps the object moving until the target
    /// waypoint is reached; endMoving resets it to false on every stop it carries out.
    /// </summary>
    public bool dontInterrupt;

    Animator animator;
    bool _pause;
    bool _freeze;
    /// <summary>
    /// Selects which caller drives Step: Update when false, the public parameterless Step when
    /// true; the other path returns immediately.
    /// </summary>
    public bool syncToAnimation;

    /// <summary>
    /// Speed as set at Start, the base that each spline's Intersector SpeedFactor multiplies.
    /// </summary>
    float initialSpeed;

    /// <summary>
    /// Index [0] is passed to SwitchQuickly to skip smoothing, and [1] and [2] bound the depth
    /// range that SwitchFactor normalizes.
    /// </summary>
    [Tooltip ("Thresholds for switch depth: quick switch < [0] <= small leap < [1] interpolated leap [2] < leap ")]
    public Vector3 smoothSwitchThresholds = new Vector3 (0.2f, 1f, 5f);
    [Tooltip ("meters per second - for smoothSwitchThresholds[1..2]")]
    public Vector2 smoothSwitchDurations = Vector2.zero;
    [Tooltip ("switch jump height - for smoothSwitchThresholds[1..2]")]
    public Vector2 smoothSwitchJumpHeights = new Vector2 (0.25f, 0.5f);
    [Tooltip ("switch jump distance in meters - for smoothSwitchThresholds[1..2]")]
    public Vector2 leapDistances = new Vector2 (0.5f, 1f);

    public bool moving { get; protected set; }
    /// <summary>
    /// Captures moving at the start of each MoveTo, before stop clears it, and is set false when
    /// the route's target waypoint is reached.
    /// </summary>
    protected bool wasMoving { get; private set; }

    public bool pause {
        get { return _pause || _freeze; }
        set { _pause = value; }
    }

    public bool switching { get { return SmoothSwitchInProgress; } }

    /// <summary>
    /// Depth of the current switch waypoint while a smooth switch runs, zero otherwise.
    /// </summary>
    public float switchDistance { get { return switching ? pathNode.Value.DepthDirection : 0f; } }

    public float jumpDistance { get; private set; }

    /// <summary>
    /// This is the cantReach event as an UnityAction so you can set it from code
    /// </summary>
    /// <value></value>
    public UnityAction cantReachAction { set => cantReach.AddListener (value); }
    /// <summary>
    /// Called by CheckCollider with the collider that blocked the move.
    /// </summary>
    public UnityAction<Collider> blockedAction { protected get; set; }

    /// <summary>
    /// If moving this holds the SplinePosition we're moving to, or null if not moving
    /// </summary>
    /// <value></value>
    public SplinePosition Target {
        // Builds a new SplinePosition from the navigator's target on each read; null when there is
        // no navigator or no target.
        get {
            if (navigator == null || navigator.Target == null) { return null; } else { return new SplinePosition (navigator.Target); }
        }
    }
    public virtual float MoveSpeed { get { return speed * speedFactor; } }

    protected LinkedListNode<Waypoint> pathNode { get; private set; }
    private LinkedList<Waypoint> path;

    private int lastDirection;
    /// <summary>
    /// Sign of travel along the spline, taken from the current waypoint; zero when there is no
    /// path.
    /// </summary>
    public virtual int direction { get => pathNode != null ? pathNode.Value.MoveDirection : 0; protected set => throw new UnityException ("`set direction` only exist to be overridden"); }

    /// <summary>
    /// Falls back to the last nonzero direction that Step recorded, so facing stays stable while
    /// standing still; Start sets that to 1.
    /// </summary>
    public int orientation {
        get {
            var d = direction;
            return d != 0 ? d : lastDirection;
        }
    }

    public float inclination { get { return (Rotation.RotationZ () - 180f) * orientation; } }

    protected float currentDepth => pathNode == null ? 0f : pathNode.Value.Depth;

    [FormerlySerializedAs ("smoothSwitchEase")] public GoEaseType smoothSwitchEaseIn;
    public GoEaseType smoothSwitchEaseOut;

    public float QuickSwitchThreshold { get => smoothSwitchThresholds[0]; }

    /// <summary>
    /// Blend factor for currentDepth, which is zero when there is no path.
    /// </summary>
    public float switchFactor { get => SwitchFactor (currentDepth); }

    /// <summary>
    /// Normalizes the absolute depth between smoothSwitchThresholds[1] and [2]; the result blends
    /// the two entries of smoothSwitchDurations, smoothSwitchJumpHeights and leapDistances in the
    /// three methods below.
    /// </summary>
    public float SwitchFactor (float depth) {
        return Mapping.Normalize (Mathf.Abs (depth), smoothSwitchThresholds[1], smoothSwitchThresholds[2], true);
    }

    public float SmoothSwitchDuration (float depth) {
        return Mapping.Lerp (smoothSwitchDurations, SwitchFactor (depth));
    }

    public float SmoothSwitchJumpHeight (float depth) {
        return Mapping.Lerp (smoothSwitchJumpHeights, SwitchFactor (depth));
    }

    public float LeapDistance (float depth) {
        return Mapping.Lerp (leapDistances, SwitchFactor (depth));
    }

    /// <summary>
    /// Smoothing needs both a nonzero duration vector and a nonzero leap vector; either one equal
    /// to Vector2.zero disables it.
    /// </summary>
    public bool UseSmoothSwitch { get { return smoothSwitchDurations != Vector2.zero && leapDistances != Vector2.zero; } }

    /// <summary>
    /// True from the start of SmoothSwitch until the animator has left the Switch state; while set,
    /// Step only advances the tween and stop defers to endMovingAfterSwitch.
    /// </summary>
    protected virtual bool SmoothSwitchInProgress { get; set; }

    /// <summary>
    /// Chain of two transform tweens built by StartSwitchTween; Step advances it with goTo by the
    /// time since the last step.
    /// </summary>
    protected GoTweenChain smoothSwitchTween;
    /// <summary>
    /// Time.time of the last Step, reset when a move or switch tween starts so the first step does
    /// not include idle time.
    /// </summary>
    protected float lastStepTime;
    protected bool endMovingAfterSwitch;

    /// <summary>
    /// Target saved by Interrupt for Proceed to resume; cleared by startMoving and by any endMoving
    /// that is not part of an interrupt.
    /// </summary>
    protected ISplinePosition proceedToTarget { get; private set; }
    /// <summary>
    /// True only during the stop call inside Interrupt, so endMoving and stoppedMoving listeners
    /// can tell an interrupt from a real stop.
    /// </summary>
    public bool isInterrupting { get; private set; }

    public float approachLimitDistance;

    Vector3 _currentOffset;
    /// <summary>
    /// Offset for the current spline; SwitchSpline replaces it from offset or a
    /// MoveOnSplineOffsetOverwrite when useSplineOffsets is on.
    /// </summary>
    public override Vector3 CurrentOffset { get { return _currentOffset; } set { _currentOffset = value; } }

    /// <summary>
    /// Both read the intersector of the current waypoint, so they describe the switch being passed
    /// rather than the spline itself.
    /// </summary>
    public bool jumping { get => pathNode != null && pathNode.Value.intersector != null && pathNode.Value.intersector.jump; }
    public bool transitioning { get => pathNode != null && pathNode.Value.intersector != null && pathNode.Value.intersector.transitional; }

    protected override float RotationLimit => rotationLimit * rotationFactor;

    [SerializeField] float rotationLimit = 10f;

    /// <summary>
    /// Draws the last started route as green spheres linked by lines, or the base gizmos when no
    /// route has been started yet.
    /// </summary>
    protected override void OnDrawGizmosSelected () {
        if (path != null) {
            Gizmos.color = Color.green;
            Waypoint prev = null;
            foreach (Waypoint point in path) {
                Gizmos.DrawSphere (point.Position, .2f);
                if (prev != null) { Gizmos.DrawLine (prev.Position, point.Position); }
                prev = point;
            }
        } else { base.OnDrawGizmosSelected (); }
    }

    protected override void Awake () {
        base.Awake ();
        // Falls back to a RouteFinder on the same object when none is assigned.
        if (navigator == null) { navigator = GetComponent<RouteFinder> (); }
        animator = GetComponent<Animator> ();
    }

    protected override void Start () {
        // Without keepOffset, autoOffset clears the depth offset and raises the object by half its
        // local y scale, before base.Start runs.
        if (!keepOffset && autoOffset) {
            offset.z = 0f;
            offset.y = transform.localScale.y / 2f;
        }
        base.Start ();

        // Starts idle: no waypoint, facing the positive direction.
        pathNode = null;
        lastDirection = 1;
        if (updateTransform) { UpdateTransform(); }

        //apply speed multiplication modifier
        initialSpeed = speed;
        // The starting spline's Intersector, if any, scales the speed the same way nextWaypoint
        // does at each switch.
        var i = Spline.GetComponent<Intersector> ();
        if (i != null) { speed = initialSpeed * i.SpeedFactor; }

        //register events
        moving = false;
        pause = false;

        // Subscribes to GameController shaping events according to whenShaping; None subscribes
        // nothing.
        switch (whenShaping) {
            case InterruptionType.Adjust:
                GameController.Instance.shapingDone.AddListener (Reroute);
                break;
            case InterruptionType.Pause:
                GameController.Instance.shapingStarted.AddListener (() => Freeze (true));
                GameController.Instance.shapingDone.AddListener (() => Freeze (false));
                break;
            case InterruptionType.Interrupt:
                GameController.Instance.shapingStarted.AddListener (Interrupt);
                GameController.Instance.shapingDone.AddListener (Proceed);
                break;
            case InterruptionType.Stop:
                GameController.Instance.shapingStarted.AddListener (stop);
                break;
        }

        // Same mapping for camera moves; Stop has no listener on cameraMoveDone, so the mover
        // stays stopped afterwards.
        switch (whenCameraMoves) {
            case InterruptionType.Adjust:
                GameController.Instance.cameraMoveDone.AddListener (Reroute);
                break;
            case InterruptionType.Pause:
                GameController.Instance.cameraMoveStarted.AddListener (() => Freeze (true));
                GameController.Instance.cameraMoveDone.AddListener (() => Freeze (false));
                break;
            case InterruptionType.Interrupt:
                GameController.Instance.cameraMoveStarted.AddListener (Interrupt);
                GameController.Instance.cameraMoveDone.AddListener (Proceed);
                break;
            case InterruptionType.Stop:
                GameController.Instance.cameraMoveStarted.AddListener (stop);
                break;
        }
    }

    protected override void Update () {
        Step (true);
    }

    public void Step () {
        Step (false);
    }

    protected virtual void Step (bool internalCall) {
        // Update passes true and the public Step passes false, so only one of them moves the
        // object: with syncToAnimation off, Update drives; with it on, only an outside call to
        // Step() does.
        if (internalCall == syncToAnimation) { return; }

        // Elapsed time since the previous step, used both for the distance moved and for advancing
        // the switch tween.
        var time = Time.time - lastStepTime;

        if (switching) {
            // the switch tween handles all movement until it's done
            if (smoothSwitchTween != null) {
                // Advances the tween to its elapsed time plus this step's time, so the switch
                // follows the same clock as normal movement.
                var t = smoothSwitchTween.totalElapsedTime + time;
                smoothSwitchTween.goTo (t, true);
            }
        } else if (pathNode != null && !pause) {
            // A zero direction moves nothing and leaves lastDirection unchanged.
            var d = direction;
            if (d != 0) { lastDirection = d; }
            // Distance covered is speed times time, signed by direction; e.g. MoveSpeed 2 over 0.1
            // s with direction -1 changes Distance by -0.2.
            Move (MoveSpeed * d * time);

            // check angle from right when no location is available, e.g. when walking along a circle, in order to stop walking
            if (!jumping && !transitioning && angleThreshold > 0f && Mathf.Abs (Vector3.Angle (Vector3.right, Spline.GetTangentToSpline (Parameter))) > angleThreshold) { endMoving (); return; }

            // uh oh, our old target has been reached
            if (Parameter * d >= pathNode.Value.targetParameter * d) {
                // Multiplying both sides by d makes the check mean reached or passed in either
                // direction: with d = -1, Parameter 0.3 and targetParameter 0.4 compare as -0.3 >=
                // -0.4. Distance before clamping minus Distance after gives the overshoot, e.g.
                // 5.3 and 5.0 give 0.3.
                var overstep = Distance;
                // prevent moving beyond the checkpoint
                Parameter = pathNode.Value.targetParameter;
                // and back calculate the distance we went too far
                overstep = Mathf.Abs (overstep - Distance);

                // May change pathNode, speed and the spline, or start a smooth switch, so the
                // checks below read the updated state.
                nextWaypoint ();

                // On the target waypoint the move ends here, with wasMoving cleared first;
                // endMoving then raises targetReached because the current node is the target.
                if (pathNode != null && pathNode.Value.IsTarget) {
                    wasMoving = false;
                    // this is not a mistake
                    endMoving ();
                } else {
                    // apply overstep on new spline
                    // ... but not if we're jumping through space, where there's no path point to guide us
                    if (!SmoothSwitchInProgress && !jumping) { Distance += overstep * direction; }
                }
            }
        }
        lastStepTime = Time.time;
    }

    /// <summary>
    /// Overridable point of the actual displacement; the base adds the signed distance to Distance.
    /// </summary>
    protected virtual void Move (float distance) {
        Distance += distance;
    }

    public virtual void Interrupt () {
        // Keeps the current target so Proceed can resume it; isInterrupting is true only for the
        // stop call, which makes endMoving keep proceedToTarget.
        if (moving && !dontInterrupt) {
            proceedToTarget = Target;
            isInterrupting = true;
            stop ();
            isInterrupting = false;
        }
    }

    public virtual void Proceed () {
        // Searches a new route from the current position to the saved target; does nothing if no
        // interrupt saved one or a later startMoving cleared it.
        if (proceedToTarget != null) { this.MoveTo (proceedToTarget, true); }
    }

    protected void Freeze (bool freeze) {
        _freeze = freeze;
        // Freezing also halts the animator, and unfreezing while a move is active reroutes to the
        // same target from the current position.
        animator.speed = freeze ? 0 : 1;
        if (!freeze && moving) { Reroute (); }
    }

    protected void Reroute () {
        // Target is captured before MoveTo stops the current move.
        var t = Target; // keep same insertParameter
        if (t != null) { this.MoveTo (t, true); }
    }

    /// <summary>
    /// Uses routefinder to move to position. It won't stop other things. Just calls startmove
    /// </summary>
    /// <param name="screenPos"></param>
    /// <param name="showFailure"></param>
    public virtual bool MoveTo (Vector2 screenPoint, bool showFailure = true) {
        // Records whether a move was running, then stops it before the navigator searches a route
        // from the current spot.
        wasMoving = moving;
        stop ();
        return MoveTo (navigator.SearchRoute (screenPoint), showFailure);
    }

    /// <summary>
    /// Calculates route between myself and target. this only finds a route for this navigator
    /// </summary>
    public virtual bool MoveTo (ISplinePosition splinePosition, bool showFailure = true) {
        wasMoving = moving;
        stop ();
        return MoveTo (navigator.SearchRoute (splinePosition), showFailure);
    }

    /// <summary>
    /// The route is post-processed only when the search succeeded, but startMoving runs either way
    /// so a one-waypoint route can still raise cantReach; the result is true only if both succeed.
    /// </summary>
    private bool MoveTo (bool success, bool showFailure = true) {
        if (success) { ApplyPostProcessing (navigator.route); }
        success &= startMoving (navigator.route, true, showFailure);
        return success;
    }

    /// <summary>
    /// Lets the navigator adjust the raw route for this mover before startMoving stores it.
    /// </summary>
    public void ApplyPostProcessing (LinkedList<Waypoint> rawRoute) {
        navigator.PostProcessRoute (rawRoute, this);
    }

    public bool startMoving (Vector3 position, bool showFailure = true) {
        // Projects a world position onto the current spline and moves there along it.
        var targetParameter = Spline.GetClosestPointParam (position);
        return startMoving (targetParameter, showFailure);
    }

    public bool startMoving (ISplinePosition splinePosition, bool showFailure = true) {
        // Fails without searching when the position lies on another spline.
        return Spline == splinePosition.Spline && startMoving (splinePosition.Parameter, showFailure);
    }

    /// <summary>
    /// We don't have a start ref, but we know that the parameter is on our spline
    /// Good for mouse controll :D
    /// </summary>
    /// <param name="targetParameter"></param>
    /// <param name="showFailure"></param>
    /// <returns></returns>
    public bool startMoving (float targetParameter, bool showFailure = true) {
        // Returns false when already at the parameter, so no zero-length move starts; otherwise a
        // two-waypoint route on the current spline goes to startMoving with cloning.
        if (targetParameter == Parameter) { return false; }
        var startPoint = new Waypoint (Spline, Parameter);
        var targetPoint = new Waypoint (Spline, targetParameter);
        startPoint.next = targetPoint;

        var subroute = new LinkedList<Waypoint> ();
        subroute.AddFirst (startPoint);
        subroute.AddLast (targetPoint);
        return startMoving (subroute, true, showFailure);
    }

    public virtual bool startMoving (LinkedList<Waypoint> route, bool cloneRoute = true, bool showFailure = true) {
        // Routes with fewer than two waypoints are rejected; exactly one waypoint counts as
        // unreachable and raises cantReach when showFailure is set, while null or empty fails
        // silently.
        if (!ValidRoute (route)) {
            if (showFailure && UnreachableTarget (route)) { cantReach.Invoke (); }
            return false;
        }
        moving = true;
        // With cloneRoute the path is a new list, so later changes to the navigator's list do not
        // alter this move's waypoint order.
        path = cloneRoute ? new LinkedList<Waypoint> (route) : route;

        pathNode = path.First;
        Debugger.Assert (pathNode != null, "pathfinder didn't find any path. something's wrong");
        Debugger.Assert (pathNode.Value.Spline.GetInstanceID () == Spline.GetInstanceID (), "pathfinder has a different startSpline than our own");

        // Resets the step clock so the first Step does not include idle time, and clears any saved
        // interrupt target since a new move has begun.
        lastStepTime = Time.time;
        startedMoving.Invoke ();
        proceedToTarget = null;
        return true;
    }

    protected bool ValidRoute (LinkedList<Waypoint> route) {
        return !(route == null || route.Count < 2);
    }

    protected bool UnreachableTarget (LinkedList<Waypoint> route) {
        return route != null && route.Count == 1;
    }

    public virtual void stop () {
        // endMoving is deferred: the request is recorded and SmoothSwitch calls endMoving after
        // the switch finishes.
        if (SmoothSwitchInProgress) {
            // gotta wait with deciding when to stop, so just set the marker bool
            endMovingAfterSwitch = true;

            // but tell stop() callees that they succeeded
            moving = false;
        } else if (moving) { endMoving (); }
    }

    protected virtual void endMoving () {
        //dont cancel this when not in target
        var isAtTarget = pathNode != null && pathNode.Value.IsTarget;

        // With dontInterrupt set, any stop before the target is ignored and moving is forced back
        // to true, which also undoes the false that stop sets during a switch.
        if (dontInterrupt && !isAtTarget) {
            // remain "moving" until we're at target
            moving = true;
            return;
        }
        // targetReached fires before stoppedMoving, so listeners on both can tell an arrival from
        // a cancellation.
        pathNode = null;
        moving = false;
        endMovingAfterSwitch = false;
        if (!isInterrupting) { proceedToTarget = null; }
        dontInterrupt = false;
        if (isAtTarget) { targetReached.Invoke (); }
        stoppedMoving.Invoke ();
    }

    /// <summary>
    /// Advances past plain waypoints; a switch point is left current because SetNextSpline moves
    /// pathNode onto the new spline itself.
    /// </summary>
    private void nextWaypoint (bool skipSmooth = false) {
        if (!pathNode.Value.IsSwitchPoint && !pathNode.Value.IsTarget) {
            pathNode = pathNode.Next; // unless we're coming from the splineswitch
        }
        // Only a switch point continues to the spline change; a target or ordinary waypoint stops
        // here.
        if (pathNode.Value.IsTarget || !pathNode.Value.IsSwitchPoint) { return; }

        // apply speed multiplication modifier
        speed = initialSpeed * pathNode.Next.Value.intersector.SpeedFactor;

        DecideSmoothSwitch (skipSmooth);
    }

    /// <summary>
    /// Chooses between an immediate spline change and the SmoothSwitch coroutine; the next waypoint
    /// is the entry point on the new spline.
    /// </summary>
    protected virtual void DecideSmoothSwitch (bool skipSmooth) {
        var oldSpline = Spline;
        var newSpline = pathNode.Next.Value.Spline;

        // no smoothing for jumps, transitions, or general lack of smoothing duration
        if (jumping || pathNode.Next.Value.transitional || SmoothSwitchDuration (currentDepth) == 0)
            skipSmooth = true;

        // Even when smoothing is allowed, the current waypoint can report a quick switch under
        // smoothSwitchThresholds[0], which also takes the immediate path.
        if (!skipSmooth && !pathNode.Value.SwitchQuickly (smoothSwitchThresholds[0])) {
            StartCoroutine (SmoothSwitch (oldSpline, newSpline));
        } else {
            SetNextSpline (oldSpline, newSpline);
        }
    }

    /// <summary>
    /// Moves onto the new spline at the entry waypoint's parameter and makes that waypoint current,
    /// so jumping and transitioning now describe the entry waypoint.
    /// </summary>
    protected virtual void SetNextSpline (Spline oldSpline, Spline newSpline) {
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;
        var wasJumping = jumping;
        var nextWaypoint = pathNode.Next.Value;
        Set (newSpline, nextWaypoint.Parameter);
        // moving beyond spline end results in LinkedList.Next = null
        pathNode = pathNode.Next;

        // do not jump when come from jump, continue adjusting from transition 
        jumpDistance = jumping ? pathNode.Value.Depth : 0f;

        // Entering a jump from normal movement restores the pose from before Set, so the jump
        // starts where the object was; a jump following a jump instead turns halfway to the new
        // rotation and fires the jump animation trigger.
        if (jumping) {
            if (wasJumping) {
                // adjust rotation partially towards final rotation
                transform.rotation = Quaternion.Lerp (startRot, transform.rotation, .5f);
                animator.SetTrigger ("jump");
            } else {
                transform.position = startPos;
                transform.rotation = startRot;
            }
        }
    }

    /// <summary>
    /// After the base switch, the offset is reset to the default or taken from the spline's
    /// MoveOnSplineOffsetOverwrite, added to offset when relative or used alone; switched fires on
    /// every call.
    /// </summary>
    protected override void SwitchSpline (Spline s, bool force = false) {
        base.SwitchSpline (s, force);

        if (useSplineOffsets && s != null) {
            var offsetOverwrite = s.GetComponent<MoveOnSplineOffsetOverwrite> ();
            if (offsetOverwrite == null) {
                CurrentOffset = offset;
            } else {
                CurrentOffset = offsetOverwrite.relative ? offset + offsetOverwrite.offset : offsetOverwrite.offset;
            }
        }

        switched.Invoke ();
    }

    public void CheckCollider (Collision collision) {
        CheckCollider (collision.collider);
    }

    /// <summary>
    /// Reports the blocking collider, then stops only if a move is running.
    /// </summary>
    public virtual void CheckCollider (Collider collider) {
        blockedAction.Invoke (collider);

        // just stop, don't bother with positioning when we're inside a collider anyway
        if (moving) { stop (); }
    }

    protected override void OnDisable () {
        base.OnDisable ();

        // Ending the move on disable drops the path and raises stoppedMoving, plus targetReached
        // if the current waypoint is the target.
        endMoving ();
    }

    /// <summary>
    /// Sets the flag first so Step stops moving along the spline, then discards any previous chain.
    /// </summary>
    protected virtual IEnumerator SmoothSwitch (Spline oldSpline, Spline newSpline) {
        SmoothSwitchInProgress = true;

        if (smoothSwitchTween != null) {
            Go.removeTween (smoothSwitchTween);
            smoothSwitchTween = null;
        }

        // wait a frame for the tween to be initialized
        while (smoothSwitchTween == null) { yield return null; }

        // Once StartSwitchTween has assigned the chain, Step advances it each frame until elapsed
        // time reaches its total duration; with syncToAnimation on these calls return at once and
        // only the outside Step() advances it.
        Step (true);
        while (smoothSwitchTween.totalElapsedTime < smoothSwitchTween.totalDuration) {
            yield return null;
            Step (true);
        }
        smoothSwitchTween.destroy ();

        // The spline change happens only after the tween has carried the object to the entry
        // point.
        SetNextSpline (oldSpline, newSpline);

        var switchId = Animator.StringToHash ("Switch");
        // Holds the switch flag until the animator's base layer leaves its Switch state.
        while (animator.GetCurrentAnimatorStateInfo (0).shortNameHash == switchId) { yield return null; }

        //	now we can stop blocking MoveOnSpline logic
        SmoothSwitchInProgress = false;

        // A stop that arrived during the switch is carried out one frame after the flag clears.
        if (endMovingAfterSwitch) {
            yield return null;
            endMoving ();
        }
    }

    /// <summary>
    /// Only acts while SmoothSwitch is running; it builds the chain the coroutine waits for.
    /// </summary>
    public virtual void StartSwitchTween () {
        if (SmoothSwitchInProgress) {
            var switchPoint = pathNode.Next.Value;

            // Uses the same offset rule as SwitchSpline so the tween ends where the object will
            // sit on the new spline.
            Vector3 offset = this.offset;
            MoveOnSplineOffsetOverwrite overwrite = switchPoint.Spline.GetComponent<MoveOnSplineOffsetOverwrite> ();
            if (useSplineOffsets && overwrite != null) {
                if (overwrite.relative) {
                    offset += overwrite.offset;
                } else {
                    offset = overwrite.offset;
                }
            }

            var target = switchPoint.Spline.GetPositionOnSpline (switchPoint.Parameter) + offset;
            var direction = target - transform.position;
            var midpoint = transform.position + direction / 2f;
            // The midpoint lies halfway to the target, raised by the jump height for the depth
            // change direction.z, so the first tween rises to it and the second comes down to the
            // target.
            midpoint.y += SmoothSwitchJumpHeight (direction.z);

            var firstHalfConfig = new GoTweenConfig ().position (midpoint);
            var secondHalfConfig = new GoTweenConfig ().position (target);
            if (rotateWithSpline) {
                var finalRotation = Quaternion.Euler (CalculateRotation (switchPoint.Rotation));
                var midRotation = Quaternion.Lerp (transform.rotation, finalRotation, .5f);
                firstHalfConfig = firstHalfConfig.rotation (midRotation);
                secondHalfConfig = secondHalfConfig.rotation (finalRotation);
            }

            //	1/2 is because we have two lerps, one is going down, the other up, only one matters
            var duration = SmoothSwitchDuration (direction.z) / 2f;
            // Each half takes half the SmoothSwitchDuration for the depth change, e.g. a duration
            // of 0.8 gives two tweens of 0.4.
            var first = Go.to (transform, duration, firstHalfConfig.setEaseType (smoothSwitchEaseIn));
            var second = Go.to (transform, duration, secondHalfConfig.setEaseType (smoothSwitchEaseOut));
            smoothSwitchTween = new GoTweenChain ();
            smoothSwitchTween.append (first).append (second);

            // Restarts the step clock so Step's first increment only counts time since the chain
            // was built.
            lastStepTime = Time.time;
        }
    }

    /// <summary>
    /// Counts first the spline being switched to or any spline it lies under; unless
    /// checkOnlyNewIfSwitching is set, also true when the given spline is the current one, one it
    /// lies under, or holds it under a shared parent that carries a Spline.
    /// </summary>
    public virtual bool IsBlocking (Spline spline, bool checkOnlyNewIfSwitching = false) {
        //	if this navigator switches to the given spline, it's blocking thereafter

        if (pathNode != null && pathNode.Value.IsSwitchPoint) {
            Spline nextSpline = pathNode.Next.Value.Spline;
            if (nextSpline == spline || nextSpline.transform.IsChildOf (spline.transform)) { return true; }
            if (checkOnlyNewIfSwitching) { return false; }
        }

        //	the given spline is our current spline, obviously
        return Spline == spline
            // maybe it's our current spline's parent spline
            || Spline.transform.IsChildOf (spline.transform)
            // ... well, a sibling spline, but there has to be a parent spline of ours
            || (Spline.transform.IsChildOf (spline.transform.parent)
            && spline.transform.parent.GetComponent<Spline> () != null);
    }
}
