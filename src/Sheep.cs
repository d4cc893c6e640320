/*
 * Moves a sheep along splines as one member of a shepherd's flock, so a block on one sheep blocks
 * and stops the whole flock. Tapping a sheep either clears the flock's blocked animation while any
 * sheep moves, or asks the shepherd to move away and marks every sheep to clear that flag when it
 * next starts moving. While a smooth spline switch runs, the flock's colliders are turned off and
 * the shadow fades. Start reads Shepherd.character, so Shepherd must be set before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sheep : MoveOnSpline
{
    private new Collider collider;
    private Collider characterCollider;
    private bool cancelBlock;
    private const float TAP_TIMEOUT = 0.5f;
    /// <summary>
    /// Static, so one debounce window covers every sheep: after a tap at 3.0 s, taps on any sheep
    /// are ignored until 3.5 s.
    /// </summary>
    private static float tapTimeout;

    public Shepherd Shepherd { get; set; }
    public Animator animator { get; private set; }

    protected override void Start()
    {
        base.Start();
        collider = GetComponent<Collider>();
        animator = GetComponent<Animator>();
        // _SendBack invokes this on every sheep, so one collision sets the blocked flag
        // flock-wide.
        blockedAction = c => animator.SetBool(blockedId, true);
        characterCollider = Shepherd.character.GetComponent<Collider>();
    }

    public override void CheckCollider(Collider collider) { _SendBack(collider); }

    private bool AnyMoving
    {
        get
        {
            foreach (Sheep sheep in Shepherd.Flock) if (sheep.moving) return true;
            return false;
        }
    }

    static bool reactWhileMoving = false;

    public void OnTapped()
    {
        if (Time.realtimeSinceStartup < tapTimeout) return;
        tapTimeout = Time.realtimeSinceStartup + TAP_TIMEOUT;
        if (AnyMoving)
        {
            foreach (Sheep sheep in Shepherd.Flock) sheep.animator.SetBool(blockedId, false);
            if (reactWhileMoving) _SendBack(characterCollider);
        }
        else
        {
            // Clearing is deferred to startMoving, so the blocked pose stays until each sheep
            // actually moves again.
            foreach (Sheep sheep in Shepherd.Flock) sheep.cancelBlock = true;
            Shepherd.MoveAway(false);
        }
    }

    public override bool startMoving(LinkedList<Waypoint> route, bool cloneRoute = true, bool showFailure = true)
    {
        if (cancelBlock) {
            animator.SetBool(blockedId, false);
            cancelBlock = false;
        }
        return base.startMoving(route, cloneRoute, showFailure);
    }

    void _SendBack(Collider collider)
    {
        foreach (Sheep sheep in Shepherd.Flock)
        {
            sheep.blockedAction.Invoke(collider);
            if (sheep.moving) sheep.stop();
        }
        Shepherd.CharacterCollision(this, collider);
    }

    static int blockedId = Animator.StringToHash("blocked");
    public override bool MoveTo(Vector2 screenPoint, bool showFailure = true) { return false; }
    /// <summary>
    /// Anchors the navigator to this sheep so the base MoveTo plans from here, then restores the
    /// previous anchor.
    /// </summary>
    public override bool MoveTo(ISplinePosition splinePosition, bool showFailure = true)
    {
        var anchor = navigator.SplineAnchor;
        navigator.SplineAnchor = this;
        bool moved = base.MoveTo(splinePosition, showFailure);
        navigator.SplineAnchor = anchor;
        return moved;
    }

    public override void stop()
    {
        // Ignoring stop mid-switch keeps _SendBack from cutting a switch tween short.
        if (SmoothSwitchInProgress) return;
        base.stop();
    }

    protected override bool SmoothSwitchInProgress
    {
        set
        {
            base.SmoothSwitchInProgress = value;
            bool smooth = value; bool same = true;
            foreach (Sheep sheep in Shepherd.Flock)
            {
                smooth |= sheep.SmoothSwitchInProgress;
                same &= sheep.Spline == Spline;
            }
            // Acts only on a change: colliders turn off once any sheep is switching, and turn back
            // on only when none is and all share this spline.
            if (smooth == collider.enabled && (smooth || same)) {
                foreach (Sheep sheep in Shepherd.Flock) sheep.collider.enabled = !smooth;
            }
        }
    }

    public override void StartSwitchTween()
    {
        Transform shadow = transform.Find("Shadow");
        if (shadow != null) { StartCoroutine(FadeShadow(shadow)); }
        base.StartSwitchTween();
    }
    private IEnumerator FadeShadow(Transform shadow)
    {
        var sprite = shadow.GetComponent<SpriteRenderer>(); Color initialColor = sprite.color;
        // The fade-out takes half the switch duration.
        Color temp = initialColor; float timePassed = 0, switchDuration = SmoothSwitchDuration(currentDepth), duration = switchDuration / 2;
        while (timePassed < duration)
        {
            yield return null; timePassed += Time.deltaTime;
            temp.a = Mathf.Lerp(initialColor.a, 0, timePassed / duration);
            sprite.color = temp;
        }
        yield return new WaitForSeconds(0.1f);
        timePassed = 0;
        while (timePassed < switchDuration)
        {
            yield return null; timePassed += Time.deltaTime;
            // This also divides by the half duration, and Lerp clamps at 1, so full alpha returns
            // halfway through the loop and holds there.
            temp.a = Mathf.Lerp(0, initialColor.a, timePassed / duration);
            sprite.color = temp;
        }
        sprite.color = initialColor;
        yield return null;
    }
}
